using UnityEngine;

namespace CoreWoodPieces.Functions;

/// <summary>
/// The shared steps of loading and registering prefabs: shader swaps, readiness checks and list
/// additions.
/// </summary>
public static class Helper
{
  /// <summary>
  /// Gives every material on the prefab and its children, inactive ones included, the engine's own
  /// shader of the same name in place of the bundle's copy.
  /// </summary>
  public static void ShaderSwap(GameObject prefab)
  {
    foreach (Renderer renderer in prefab.GetComponentsInChildren<Renderer>(true))
    {
      foreach (Material material in renderer.sharedMaterials)
      {
        material.shader = Shader.Find(material.shader.name);
      }
    }
  }

  public static bool ZNetSceneAwake() => ZNetScene.instance != null;

  public static bool ObjectDBAwake() => ObjectDB.instance != null;

  /// <summary>
  /// Puts the prefab into the scene's prefab list and, when named, into its by-name lookup, so that
  /// GetPrefab finds it.
  /// </summary>
  public static void AddGameObject(ZNetScene zNetScene, GameObject prefab, bool named)
  {
    zNetScene.m_prefabs.Add(prefab);
    if (named)
    {
      zNetScene.m_namedPrefabs[prefab.name.GetStableHashCode()] = prefab;
    }
  }

  /// <summary>
  /// Puts the prefab on the custom hammer's build list unless it stands there already, since the
  /// list outlives every world load that calls this.
  /// </summary>
  public static void AddToCustomHammer(ObjectDB objectDB, GameObject prefab, bool isVanilla)
  {
    PieceTable customHammer = PrefabsSetup._corewoodBundle.LoadAsset<GameObject>("BCW_CoreWood_PieceTable").GetComponent<PieceTable>();
    if (!customHammer.m_pieces.Contains(prefab))
    {
      customHammer.m_pieces.Add(prefab);
    }
  }
}
