using System;
using System.Collections.Generic;
using System.Linq;
using CoreWoodPieces.Functions;
using UnityEngine;

namespace CoreWoodPieces.Example;

/// <summary>
/// The start: plays the mod loader's part and the game's part, and prints what the mod did.
/// </summary>
public static class Program
{
  public static readonly string[] LogPieces =
    ["wood_wall_log_4x0.5", "wood_wall_log", "wood_log_26", "wood_log_45", "wood_pole_log", "wood_pole_log_4"];

  private static readonly string[] SnapPoints = ["top 1", "top 2", "bottom 1", "bottom 2"];

  public static void Main()
  {
    // The mod loader creates the plugin on a GameObject and runs its Awake.
    new GameObject("BepInEx_Manager").AddComponent<Plugin>().Awake();
    (ZNetScene scene, ObjectDB objectDB) = LoadWorld(new List<GameObject>());

    Console.WriteLine($"Prefabs in the scene: {scene.m_prefabs.Count}");
    Console.WriteLine($"Custom hammer registered: {scene.GetPrefab("BCW_CoreWood_Hammer") != null}, repair piece: {scene.GetPrefab("BCW_CoreWood_Repair") != null}");
    TrapDoor door = PrefabsSetup._trapDoor.GetComponent<TrapDoor>();
    Console.WriteLine($"Trapdoor: name '{door.m_name}', guard stone check {door.m_checkGuardStone}, " +
      $"open sound {string.Join(",", door.m_openEffects.m_effectPrefabs.Select(e => e.m_prefab.name))}, " +
      $"close sound {string.Join(",", door.m_closeEffects.m_effectPrefabs.Select(e => e.m_prefab.name))}");
    foreach (string wall in LogPieces.Take(2))
    {
      Transform wallTransform = scene.GetPrefab(wall).transform;
      Console.WriteLine($"{wall} snap points: " + string.Join(", ", SnapPoints.Select(end => Utils.FindChild(wallTransform, "$hud_snappoint_" + end))
        .Select(snap => snap == null ? "gone" : $"x = {snap.localPosition.x}")));
    }
    PieceTable hammer = objectDB.GetItemPrefab("Hammer").GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces;
    PieceTable customHammer = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_PieceTable").GetComponent<PieceTable>();
    Console.WriteLine($"Hammer pieces: {string.Join(", ", hammer.m_pieces.Select(p => p.name))}");
    Console.WriteLine($"Custom hammer pieces: {string.Join(", ", customHammer.m_pieces.Select(p => p.name))}");
  }

  /// <summary>
  /// The game's part of a world load. The game's own prefabs that the mod touches are made once a run,
  /// into the given list when it is empty, and put into a new ZNetScene and ObjectDB, whose Awake runs,
  /// the scene first.
  /// </summary>
  public static (ZNetScene, ObjectDB) LoadWorld(List<GameObject> gamePrefabs)
  {
    if (gamePrefabs.Count == 0)
    {
      PieceTable hammerPieces = new GameObject("_HammerPieceTable").AddComponent<PieceTable>();
      foreach (string name in LogPieces)
      {
        GameObject piece = new GameObject(name);
        if (name.StartsWith("wood_wall_log"))
        {
          foreach (string end in SnapPoints)
          {
            new GameObject("$hud_snappoint_" + end).transform.parent = piece.transform;
          }
        }
        hammerPieces.m_pieces.Add(piece);
        gamePrefabs.Add(piece);
      }
      GameObject hammer = new GameObject("Hammer");
      hammer.AddComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces = hammerPieces;
      gamePrefabs.Add(hammer);
    }
    ZNetScene scene = new GameObject("_NetScene").AddComponent<ZNetScene>();
    scene.m_prefabs.AddRange(gamePrefabs);
    ObjectDB objectDB = new GameObject("_GameMain").AddComponent<ObjectDB>();
    objectDB.m_items.Add(gamePrefabs.Last());
    scene.Awake();
    objectDB.Awake();
    return (scene, objectDB);
  }
}
