/*
 * Feeds the bundled prefabs into the game's prefab scene and adjusts some vanilla log pieces.
 * Every method first checks Helper.ZNetSceneAwake and returns early if it fails, and all of them
 * read assets that PrefabsSetup.Init must already have loaded. ToZNetScene registers the building
 * pieces and configures the trap door. RegisterEffects registers the sounds, the visual effects
 * and the piece table. CoreWoodFixed rewrites the snap points on two vanilla log walls, and
 * TransferPieces moves six vanilla log pieces from the vanilla Hammer to the custom hammer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreWoodPieces.Functions;

public static class RegisterPrefabs
{
  /// <summary>
  /// Both properties read the static instance on every access, so they return whatever scene or
  /// database exists at call time rather than a value cached earlier.
  /// </summary>
  private static ZNetScene _zNetScene => ZNetScene.instance;
  private static ObjectDB _objectDB => ObjectDB.instance;

  /// <summary>
  /// Registers each piece prefab through Helper.AddGameObject, always passing the same true flag.
  /// The trap door setup comes after the trap door's own registration and depends on Init having
  /// added the TrapDoor component.
  /// </summary>
  public static void ToZNetScene()
  {
    if (!Helper.ZNetSceneAwake())
    {
      return;
    }
    
    Helper.AddGameObject(_zNetScene, PrefabsSetup._floor, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._gate, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._halfWall, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._roof26, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._roof45, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._roofICorner26, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._roofICorner45, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._roofOCorner26, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._roofOCorner45, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._roofTop26, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._roofTop45, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._wallRoof26, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._wallRoof45, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._wallRoofUpsideDown26, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._wallRoofUpsideDown45, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._wallRoofTop26, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._wallRoofTop45, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._wall, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._wall1, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._stair, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._windowHalf, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._window1, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._trapDoor, true);
    TrapDoor trapDoor = PrefabsSetup._trapDoor.GetComponent<TrapDoor>();
    // Copies the display name from the prefab's Piece component. The bundled trap door must
    // therefore carry a Piece, or GetComponent returns null and this line throws.
    trapDoor.m_name = PrefabsSetup._trapDoor.GetComponent<Piece>().m_name;
    trapDoor.m_checkGuardStone = true;
    // Replaces each effect array outright with a single entry, dropping anything the prefab
    // already held. RegisterEffects registers these same two door sounds in the scene.
    trapDoor.m_openEffects.m_effectPrefabs = new[]
    {
      new EffectList.EffectData
      {
        m_prefab = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("bcw_sfx_door_open"),
        m_enabled = true,
        m_variant = -1
      }
    };
    trapDoor.m_closeEffects.m_effectPrefabs = new[]
    {
      new EffectList.EffectData
      {
        m_prefab = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("bcw_sfx_door_close"),
        m_enabled = true,
        m_variant = -1
      }
    };
    // The hammer and its repair prefab are registered only when the config toggle is On. With it
    // Off, these two never reach the scene, while every other piece still does.
    if (Plugin._enableCustomHammer.Value == Plugin.Toggle.On)
    {
      Helper.AddGameObject(_zNetScene, PrefabsSetup._hammer, true);
      Helper.AddGameObject(_zNetScene, PrefabsSetup._repair, true);
    }
    Helper.AddGameObject(_zNetScene, PrefabsSetup._drawbridgeNarrow, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._drawbridgeNarrowTall, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._drawbridgeWide, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._drawbridgeWideTall, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._fence1, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._fence2, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._fenceGate, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._palisadeFence, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._palisadeFenceTall, true);
    Helper.AddGameObject(_zNetScene, PrefabsSetup._fencePillar, true);
  }
      
  /// <summary>
  /// Loads seven effect prefabs and the piece table prefab from the bundle by name, then registers
  /// each one. None of these assets has a field in PrefabsSetup; they are looked up in the bundle
  /// on each call.
  /// </summary>
  public static void RegisterEffects()
  {
    if (!Helper.ZNetSceneAwake())
    {
      return;
    }

    GameObject hammerEffect = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("bcw_sfx_build_hammer_wood");
    Helper.AddGameObject(_zNetScene, hammerEffect, true);
    GameObject doorCloseEffect = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("bcw_sfx_door_close");
    Helper.AddGameObject(_zNetScene, doorCloseEffect, true);
    GameObject doorOpenEffect = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("bcw_sfx_door_open");
    Helper.AddGameObject(_zNetScene, doorOpenEffect, true);
    GameObject woodDestroyedEffect = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("bcw_sfx_wood_destroyed");
    Helper.AddGameObject(_zNetScene, woodDestroyedEffect, true);
    GameObject treeHitEffect = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("bcw_sfx_tree_hit");
    Helper.AddGameObject(_zNetScene, treeHitEffect, true);
    GameObject placeWoodWallEffect = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("bcw_vfx_Place_wood_wall");
    Helper.AddGameObject(_zNetScene, placeWoodWallEffect, true);
    GameObject sawdustEffect = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("bcw_vfx_SawDust");
    Helper.AddGameObject(_zNetScene, sawdustEffect, true);
    GameObject pieceTable = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_PieceTable");
    Helper.AddGameObject(_zNetScene, pieceTable, true);
  }
      
  /// <summary>
  /// Edits two vanilla log wall prefabs in place: it removes both bottom snap points and moves the
  /// two top snap points to mirrored positions along local x. For wood_wall_log_4x0.5 the top snaps
  /// end up at x = 2 and -2, which is 4 units apart. For wood_wall_log they end up at 1 and -1,
  /// which is 2 units apart.
  /// </summary>
  public static void CoreWoodFixed()
  {
    if (!Helper.ZNetSceneAwake())
    {
      return;
    }

    GameObject prefab = _zNetScene.GetPrefab("wood_wall_log_4x0.5");
    Transform topSnap1 = Utils.FindChild(prefab.transform, "$hud_snappoint_top 1");
    Transform topSnap2 = Utils.FindChild(prefab.transform, "$hud_snappoint_top 2");
    Transform bottomSnap1 = Utils.FindChild(prefab.transform, "$hud_snappoint_bottom 1");
    Transform bottomSnap2 = Utils.FindChild(prefab.transform, "$hud_snappoint_bottom 2");
    // Object.Destroy takes effect at the end of the current frame, so the bottom snap objects
    // still exist for the rest of this call.
    UnityEngine.Object.Destroy(bottomSnap1.gameObject);
    UnityEngine.Object.Destroy(bottomSnap2.gameObject);
    topSnap1.localPosition = new Vector3(x: 2.0f, 0.0f, 0.0f);
    topSnap2.localPosition = new Vector3(x: -2.0f, 0.0f, 0.0f);
    GameObject logWall = _zNetScene.GetPrefab("wood_wall_log");
    Transform topSnap1Vertical = Utils.FindChild(logWall.transform, "$hud_snappoint_top 1");
    Transform topSnap2Vertical = Utils.FindChild(logWall.transform, "$hud_snappoint_top 2");
    Transform bottomSnap1Vertical = Utils.FindChild(logWall.transform, "$hud_snappoint_bottom 1");
    Transform bottomSnap2Vertical = Utils.FindChild(logWall.transform, "$hud_snappoint_bottom 2");
    UnityEngine.Object.Destroy(bottomSnap1Vertical.gameObject);
    UnityEngine.Object.Destroy(bottomSnap2Vertical.gameObject);
    topSnap1Vertical.localPosition = new Vector3(x:1.0f, 0.0f, 0.0f);
    topSnap2Vertical.localPosition = new Vector3(x:-1.0f, 0.0f, 0.0f);
  }

  /// <summary>
  /// Needs both the scene and the object database, because the pieces come from ZNetScene while the
  /// piece table comes from the Hammer item in ObjectDB.
  /// </summary>
  public static void TransferPieces()
  {
    if (!Helper.ZNetSceneAwake())
    {
      return;
    }

    if (!Helper.ObjectDBAwake())
    {
      return;
    }

    List<GameObject> logPieces = new List<GameObject>();
    GameObject wall4 = _zNetScene.GetPrefab("wood_wall_log_4x0.5");
    GameObject wall8 = _zNetScene.GetPrefab("wood_wall_log");
    GameObject log26 = _zNetScene.GetPrefab("wood_log_26");
    GameObject log45 = _zNetScene.GetPrefab("wood_log_45");
    GameObject pole = _zNetScene.GetPrefab("wood_pole_log");
    GameObject pole4 = _zNetScene.GetPrefab("wood_pole_log_4");
    logPieces.Add(wall4);
    logPieces.Add(wall8);
    logPieces.Add(log26);
    logPieces.Add(log45);
    logPieces.Add(pole);
    logPieces.Add(pole4);
    
    // The vanilla Hammer's build list. GetItemPrefab must find an item named Hammer that carries
    // an ItemDrop, or this line throws.
    PieceTable hammerPieceTable = _objectDB.GetItemPrefab("Hammer").GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces;

    // Each log piece is removed from the vanilla hammer if present, then passed to
    // Helper.AddToCustomHammer with isVanilla set to true. AddToCustomHammer is called whatever
    // the custom hammer toggle says. On a second run the pieces are already gone from the vanilla
    // list, so only the AddToCustomHammer calls repeat.
    foreach (GameObject prefab in logPieces)
    {
      if (hammerPieceTable.m_pieces.Contains(prefab))
      {
        hammerPieceTable.m_pieces.Remove(prefab);
      }
      Helper.AddToCustomHammer(_objectDB, prefab, isVanilla: true);
    }
  }
}
