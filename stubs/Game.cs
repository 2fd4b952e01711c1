// Stand-in for the game's own classes, which can't be had here: only the members that the mod and
// its example call, doing the plain work that they expect of the game.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ZNetScene : MonoBehaviour
{
  public static ZNetScene instance;
  public List<GameObject> m_prefabs = new();
  public Dictionary<int, GameObject> m_namedPrefabs = new();

  // The engine calls Awake from outside, so it is never inlined where a Harmony patch would miss it.
  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Awake()
  {
    instance = this;
    foreach (GameObject prefab in m_prefabs)
    {
      m_namedPrefabs[prefab.name.GetStableHashCode()] = prefab;
    }
  }

  public GameObject GetPrefab(string name) => m_namedPrefabs.GetValueOrDefault(name.GetStableHashCode());
}

public class ObjectDB : MonoBehaviour
{
  public static ObjectDB instance;
  public List<GameObject> m_items = new();

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Awake() => instance = this;

  public GameObject GetItemPrefab(string name) => m_items.FirstOrDefault(item => item.name == name);
}

public class Piece : MonoBehaviour
{
  public string m_name = "";
}

public class PieceTable : MonoBehaviour
{
  public List<GameObject> m_pieces = new();
}

public class ItemDrop : MonoBehaviour
{
  public ItemData m_itemData = new();

  public class ItemData
  {
    public SharedData m_shared = new();

    public class SharedData
    {
      public PieceTable m_buildPieces;
    }
  }
}

public class EffectList
{
  public EffectData[] m_effectPrefabs = [];

  public class EffectData
  {
    public GameObject m_prefab;
    public bool m_enabled;
    public int m_variant;
  }
}

public static class Utils
{
  /// <summary>The first transform below the given one, at any depth, whose object has the name, or null.</summary>
  public static Transform FindChild(Transform transform, string name)
  {
    foreach (Transform child in transform.children)
    {
      Transform found = child.gameObject.name == name ? child : FindChild(child, name);
      if (found != null)
      {
        return found;
      }
    }
    return null;
  }
}

public static class StringExtensionMethods
{
  /// <summary>A hash that stays the same from run to run, unlike string.GetHashCode.</summary>
  public static int GetStableHashCode(this string text)
  {
    int hash = 17;
    foreach (char c in text)
    {
      hash = unchecked(hash * 31 + c);
    }
    return hash;
  }
}
