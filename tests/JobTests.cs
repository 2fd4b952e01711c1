/*
 * Runs the mod as the example does: the static constructor starts the plugin once, sets the toggle
 * On and loads one world, whose Awake patches register everything into a shared scene and item
 * database. Each test checks one registration step against that state. Some load further worlds or
 * clear the game's instances, then put back the toggle or instances they changed.
 */
using System.Collections.Generic;
using System.Linq;
using CoreWoodPieces.Example;
using CoreWoodPieces.Functions;
using UnityEngine;
using Xunit;

// The Plugin and its Harmony patches are started once for the whole process, and the tests share
// that state, so none of them runs in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CoreWoodPieces.Tests;

public class JobTests
{
  /// <summary>
  /// Bundle assets that RegisterEffects should put into the scene by name; the custom hammer's
  /// piece table goes in with the effects.
  /// </summary>
  private static readonly string[] Effects =
  [
    "bcw_sfx_build_hammer_wood", "bcw_sfx_door_close", "bcw_sfx_door_open", "bcw_sfx_wood_destroyed",
    "bcw_sfx_tree_hit", "bcw_vfx_Place_wood_wall", "bcw_vfx_SawDust", "BCW_CoreWood_PieceTable"
  ];

  /// <summary>
  /// LoadWorld builds the game's prefabs only into an empty list, so later loads that pass this
  /// list reuse the same log walls.
  /// </summary>
  private static readonly List<GameObject> GamePrefabs = new();
  private static readonly ZNetScene Scene;
  private static readonly ObjectDB ObjectDB;

  static JobTests()
  {
    new GameObject("BepInEx_Manager").AddComponent<Plugin>().Awake();
    // Awake binds the toggle from BepInEx/config/CoreWoodPieces.cfg, which can hold Off from an
    // earlier run, so it is set On before the ObjectDB patch reads it.
    Plugin._enableCustomHammer.Value = Plugin.Toggle.On;
    // The placeholder bundle's trapdoor piece has no name of its own; the real one has.
    PrefabsSetup._trapDoor.GetComponent<Piece>().m_name = "$bcw_trapdoor";
    (Scene, ObjectDB) = Program.LoadWorld(GamePrefabs);
  }

  /// <summary>
  /// Reads PrefabsSetup's public fields as statics and keeps only those holding GameObjects, so
  /// other values drop out.
  /// </summary>
  private static GameObject[] Pieces() =>
    typeof(PrefabsSetup).GetFields().Select(field => field.GetValue(null)).OfType<GameObject>().ToArray();

  /// <summary>
  /// The bundle reads its assets once and caches them, so every call returns the same list object.
  /// </summary>
  private static List<GameObject> CustomHammer() =>
    PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_PieceTable").GetComponent<PieceTable>().m_pieces;

  private static List<GameObject> Hammer(ObjectDB objectDB) =>
    objectDB.GetItemPrefab("Hammer").GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces.m_pieces;

  [Fact]
  public void StartLoadsAllPiecesAndGivesTheTrapdoorOneDoor()
  {
    Assert.Equal(35, Pieces().Length);
    Assert.Single(PrefabsSetup._trapDoor.GetComponentsInChildren<TrapDoor>(true));
  }

  [Fact]
  public void ToZNetSceneRegistersEveryPieceAndFillsInTheDoor()
  {
    Assert.All(Pieces(), piece => Assert.Same(piece, Scene.GetPrefab(piece.name)));
    TrapDoor door = PrefabsSetup._trapDoor.GetComponent<TrapDoor>();
    Assert.Equal("$bcw_trapdoor", door.m_name);
    Assert.True(door.m_checkGuardStone);
    foreach ((EffectList effects, string sound) in new[] { (door.m_openEffects, "bcw_sfx_door_open"), (door.m_closeEffects, "bcw_sfx_door_close") })
    {
      EffectList.EffectData effect = Assert.Single(effects.m_effectPrefabs);
      Assert.Same(PrefabsSetup._corewoodBundle.LoadAsset<GameObject>(sound), effect.m_prefab);
      Assert.True(effect.m_enabled);
      Assert.Equal(-1, effect.m_variant);
    }
  }

  [Fact]
  public void RegisterEffectsPutsTheEffectsAndPieceTableIntoTheScene()
  {
    Assert.All(Effects, name => Assert.Same(PrefabsSetup._corewoodBundle.LoadAsset<GameObject>(name), Scene.GetPrefab(name)));
  }

  [Fact]
  public void CoreWoodFixedMovesTheSnapPointsOnceARun()
  {
    foreach ((string wall, float x) in new[] { ("wood_wall_log_4x0.5", 2.0f), ("wood_wall_log", 1.0f) })
    {
      Transform transform = Scene.GetPrefab(wall).transform;
      // The removed bottom snap points have been taken out of their parent, so the lookup finds
      // nothing.
      Assert.Null(Utils.FindChild(transform, "$hud_snappoint_bottom 1"));
      Assert.Null(Utils.FindChild(transform, "$hud_snappoint_bottom 2"));
      Assert.Equal(x, Utils.FindChild(transform, "$hud_snappoint_top 1").localPosition.x);
      Assert.Equal(-x, Utils.FindChild(transform, "$hud_snappoint_top 2").localPosition.x);
    }
    Scene.Awake();
  }

  [Fact]
  public void TransferPiecesMovesTheLogPiecesOnceOnly()
  {
    List<GameObject> logPieces = Program.LogPieces.Select(Scene.GetPrefab).ToList();
    Assert.Empty(Hammer(ObjectDB).Intersect(logPieces));
    Assert.Subset(CustomHammer().ToHashSet(), logPieces.ToHashSet());
    // A second load runs the ObjectDB patch again; AddToCustomHammer's Contains check must keep
    // the custom hammer's list free of duplicates.
    Program.LoadWorld(GamePrefabs);
    Assert.Equal(CustomHammer().Distinct().Count(), CustomHammer().Count);
  }

  [Fact]
  public void WithTheToggleOffTheToolStaysOutAndTheHammerKeepsItsPieces()
  {
    Plugin._enableCustomHammer.Value = Plugin.Toggle.Off;
    try
    {
      (ZNetScene scene, ObjectDB objectDB) = Program.LoadWorld(new List<GameObject>());
      Assert.Null(scene.GetPrefab("BCW_CoreWood_Hammer"));
      Assert.Null(scene.GetPrefab("BCW_CoreWood_Repair"));
      Assert.Equal(Program.LogPieces, Hammer(objectDB).Select(piece => piece.name));
    }
    finally
    {
      Plugin._enableCustomHammer.Value = Plugin.Toggle.On;
    }
  }

  [Fact]
  public void BeforeTheGameIsAwakeNothingIsRegistered()
  {
    int customHammerCount = CustomHammer().Count;
    // Clearing only the item database first checks that TransferPieces alone stops when the scene
    // is still awake.
    ObjectDB.instance = null!;
    try
    {
      // The scene exists but the item database does not: the pieces stay where they are.
      RegisterPrefabs.TransferPieces();
      // With both instances gone, none of the four steps may change anything.
      ZNetScene.instance = null!;
      RegisterPrefabs.ToZNetScene();
      RegisterPrefabs.RegisterEffects();
      RegisterPrefabs.CoreWoodFixed();
      RegisterPrefabs.TransferPieces();
      Assert.Equal(customHammerCount, CustomHammer().Count);
    }
    finally
    {
      (ZNetScene.instance, ObjectDB.instance) = (Scene, ObjectDB);
    }
  }

  [Fact]
  public void ShaderSwapGivesChildMaterialsTheEnginesShader()
  {
    GameObject prefab = new GameObject("prefab");
    GameObject child = new GameObject("child");
    child.transform.parent = prefab.transform;
    Material material = new Material { shader = new Shader { name = "Custom/Piece" } };
    child.AddComponent<Renderer>().sharedMaterials = [material];
    Helper.ShaderSwap(prefab);
    // Shader.Find returns one object per name, so Same proves the material holds the engine's
    // shader and no longer the one made here.
    Assert.Same(Shader.Find("Custom/Piece"), material.shader);
  }
}
