/*
 * Loads an asset bundle embedded in the plugin assembly and pulls the building-piece prefabs out
 * of it by name, keeping each in a public static field for other code to read. Init must run
 * before anything reads these fields or _corewoodBundle, because they all hold null until then.
 * RegisterPrefabs reads the fields to register the prefabs and also loads further assets by name
 * from the same bundle. Nearly every prefab is passed to Helper.ShaderSwap right after it is
 * loaded; _repair is the one exception.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace CoreWoodPieces.Functions;

public static class PrefabsSetup
{
  /// <summary>
  /// Stays loaded after Init so that later code can pull more assets from it by name, such as the
  /// door sounds and effect prefabs loaded in RegisterPrefabs.
  /// </summary>
  public static AssetBundle _corewoodBundle = null!;

  /// <summary>
  /// Init fills each prefab field once from the bundle asset named in its LoadAsset call. The null!
  /// initializer only silences nullable warnings, so the field really is null until Init has run.
  /// </summary>
  public static GameObject _floor = null!;
  public static GameObject _gate = null!;
  public static GameObject _halfWall = null!;
  public static GameObject _roof26 = null!;
  public static GameObject _roof45 = null!;
  public static GameObject _roofICorner26 = null!;
  public static GameObject _roofICorner45 = null!;
  public static GameObject _roofOCorner26 = null!;
  public static GameObject _roofOCorner45 = null!;
  public static GameObject _roofTop26 = null!;
  public static GameObject _roofTop45 = null!;
  public static GameObject _wallRoof26 = null!;
  public static GameObject _wallRoof45 = null!;
  public static GameObject _wallRoofUpsideDown26 = null!;
  public static GameObject _wallRoofUpsideDown45 = null!;
  public static GameObject _wallRoofTop26 = null!;
  public static GameObject _wallRoofTop45 = null!;
  public static GameObject _wall = null!;
  public static GameObject _wall1 = null!;
  public static GameObject _stair = null!;
  public static GameObject _windowHalf = null!;
  public static GameObject _window1 = null!;
  public static GameObject _trapDoor = null!;
  public static GameObject _hammer = null!;
  public static GameObject _repair = null!;
  public static GameObject _drawbridgeNarrow = null!;
  public static GameObject _drawbridgeNarrowTall = null!;
  public static GameObject _drawbridgeWide = null!;
  public static GameObject _drawbridgeWideTall = null!;
  public static GameObject _fence1 = null!;
  public static GameObject _fence2 = null!;
  public static GameObject _fenceGate = null!;
  public static GameObject _palisadeFence = null!;
  public static GameObject _palisadeFenceTall = null!;
  public static GameObject _fencePillar = null!;
  
  /// <summary>
  /// Loads the bundle first, then each prefab in turn. LoadAsset returns null when the bundle has
  /// no asset of that exact name, so every name here must match the bundle's asset names exactly.
  /// </summary>
  public static void Init()
  {
    _corewoodBundle = GetAssetBundleFromResources("corewoodbundle");
    _floor = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_Floor");
    Helper.ShaderSwap(_floor);
    _gate = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_Gate");
    Helper.ShaderSwap(_gate);
    _halfWall = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_HalfWall");
    Helper.ShaderSwap(_halfWall);
    _roof26 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_Roof26");
    Helper.ShaderSwap(_roof26);
    _roof45 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_Roof45");
    Helper.ShaderSwap(_roof45);
    _roofICorner26 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_RoofICorner26");
    Helper.ShaderSwap(_roofICorner26);
    _roofICorner45 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_RoofICorner45");
    Helper.ShaderSwap(_roofICorner45);
    _roofOCorner26 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_RoofOCorner26");
    Helper.ShaderSwap(_roofOCorner26);
    _roofOCorner45 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_RoofOCorner45");
    Helper.ShaderSwap(_roofOCorner45);
    _roofTop26 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_RoofTop26");
    Helper.ShaderSwap(_roofTop26);
    _roofTop45 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_RoofTop45");
    Helper.ShaderSwap(_roofTop45);
    _wallRoof26 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_WallRoof26");
    Helper.ShaderSwap(_wallRoof26);
    _wallRoof45 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_WallRoof45");
    Helper.ShaderSwap(_wallRoof45);
    _wallRoofUpsideDown26 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_WallRoof_UpsideDown26");
    Helper.ShaderSwap(_wallRoofUpsideDown26);
    _wallRoofUpsideDown45 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_WallRoof_UpsideDown45");
    Helper.ShaderSwap(_wallRoofUpsideDown45);
    _wallRoofTop26 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_WallRoofTop26");
    Helper.ShaderSwap(_wallRoofTop26);
    _wallRoofTop45 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_WallRoofTop45");
    Helper.ShaderSwap(_wallRoofTop45);
    _wall = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWoodWall");
    Helper.ShaderSwap(_wall);
    _wall1 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWoodWall1");
    Helper.ShaderSwap(_wall1);
    _stair = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_Stair");
    Helper.ShaderSwap(_stair);
    _windowHalf = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_WindowHalf");
    Helper.ShaderSwap(_windowHalf);
    _window1 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_Window1");
    Helper.ShaderSwap(_window1);
    _trapDoor = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_TrapDoor");
    // The trap door gets a TrapDoor component only if the bundled prefab lacks one, so a repeat
    // call never adds a second. RegisterPrefabs.ToZNetScene later fetches this component and sets
    // its name, guard stone check and effects, so the component must exist by then.
    if (!_trapDoor.GetComponent<TrapDoor>())
    {
      _trapDoor.AddComponent<TrapDoor>();
    }
    Helper.ShaderSwap(_trapDoor);
    _hammer = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_Hammer");
    Helper.ShaderSwap(_hammer);
    // Unlike the other prefabs, _repair gets no ShaderSwap call. It reaches the scene only when
    // the custom hammer toggle is On.
    _repair = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_Repair");
    _drawbridgeNarrow = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_DrawBridgeNarrow");
    Helper.ShaderSwap(_drawbridgeNarrow);
    _drawbridgeNarrowTall = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_DrawBridgeNarrowTall");
    Helper.ShaderSwap(_drawbridgeNarrowTall);
    _drawbridgeWide = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_DrawBridgeWide");
    Helper.ShaderSwap(_drawbridgeWide);
    _drawbridgeWideTall = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_DrawBridgeWideTall");
    Helper.ShaderSwap(_drawbridgeWideTall);
    _fence1 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_Fence1");
    Helper.ShaderSwap(_fence1);
    _fence2 = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_Fence2");
    Helper.ShaderSwap(_fence2);
    _fenceGate = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_FenceGate");
    Helper.ShaderSwap(_fenceGate);
    _palisadeFence = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_PalisadeFence");
    Helper.ShaderSwap(_palisadeFence);
    _palisadeFenceTall = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_PalisadeFenceTall");
    Helper.ShaderSwap(_palisadeFenceTall);
    _fencePillar = _corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_FencePillar");
    Helper.ShaderSwap(_fencePillar);
  }

  /// <summary>
  /// Finds the one manifest resource whose name ends with filename and loads an AssetBundle from
  /// its stream. Single throws InvalidOperationException when no name matches or when more than one
  /// does. Because the match is by suffix, a resource named, for example, "xcorewoodbundle" also
  /// counts as a match.
  /// </summary>
  private static AssetBundle GetAssetBundleFromResources(string filename)
  {
    Assembly execAssembly = Assembly.GetExecutingAssembly();
    string resourceName = execAssembly.GetManifestResourceNames().Single(x => x.EndsWith(filename));

    // The bundle reads its assets from the stream, so the stream stays open for the bundle's lifetime.
    return AssetBundle.LoadFromStream(execAssembly.GetManifestResourceStream(resourceName));
  }
}
