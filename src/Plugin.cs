using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using CoreWoodPieces.Functions;
using HarmonyLib;

namespace CoreWoodPieces;

/// <summary>
/// The mod's entry point, which the mod loader starts: binds the config, loads the prefabs and hooks
/// the game's network scene and item database.
/// </summary>
[BepInPlugin(ModGUID, "CoreWoodPieces", "1.0.0")]
public class Plugin : BaseUnityPlugin
{
  private const string ModGUID = "CoreWoodPieces";

  public enum Toggle
  {
    On,
    Off
  }

  public static ConfigEntry<Toggle> _enableCustomHammer = null!;

  public void Awake()
  {
    _enableCustomHammer = Config.Bind("General", "EnableCustomHammer", Toggle.On,
      "With Off, the custom hammer and its repair piece are not registered.");
    PrefabsSetup.Init();
    new Harmony(ModGUID).PatchAll(Assembly.GetExecutingAssembly());
  }

  [HarmonyPatch(typeof(ZNetScene), nameof(ZNetScene.Awake))]
  private static class ZNetSceneAwakePatch
  {
    // The game's log walls keep their changed snap points for the whole run, so they are fixed once.
    private static bool _coreWoodFixed;

    private static void Postfix()
    {
      RegisterPrefabs.RegisterEffects();
      RegisterPrefabs.ToZNetScene();
      if (!_coreWoodFixed)
      {
        RegisterPrefabs.CoreWoodFixed();
        _coreWoodFixed = true;
      }
    }
  }

  [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
  private static class ObjectDBAwakePatch
  {
    // With the toggle Off there is no custom hammer, and the log pieces stay on the standard one.
    private static void Postfix()
    {
      if (_enableCustomHammer.Value == Toggle.On)
      {
        RegisterPrefabs.TransferPieces();
      }
    }
  }
}
