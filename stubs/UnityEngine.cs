// Stand-in for the Unity engine (namespace UnityEngine), which can't be had here: only the members
// that the mod and its example call, doing the plain work that they expect of the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public class Object
{
  public string name = "";

  /// <summary>As in the engine, an object reads as true where it exists.</summary>
  public static implicit operator bool(Object obj) => obj is not null;

  /// <summary>Takes a GameObject out of its parent, so that lookups no longer find it.</summary>
  public static void Destroy(Object obj)
  {
    if (obj is GameObject gameObject)
    {
      gameObject.transform.parent = null;
    }
  }
}

public class GameObject : Object
{
  private readonly List<Component> _components = new();

  public GameObject(string name)
  {
    this.name = name;
    transform = (Transform)AddComponent(typeof(Transform));
  }

  public Transform transform { get; }

  public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

  public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

  public Component AddComponent(Type type)
  {
    Component component = (Component)Activator.CreateInstance(type);
    component.gameObject = this;
    _components.Add(component);
    return component;
  }

  /// <summary>This object's components and those of all its children; every object is active here.</summary>
  public T[] GetComponentsInChildren<T>(bool includeInactive) => _components.OfType<T>()
    .Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive)))
    .ToArray();
}

public class Component : Object
{
  public GameObject gameObject { get; internal set; }
}

public class MonoBehaviour : Component
{
}

public class Transform : Component
{
  internal readonly List<Transform> children = new();
  private Transform _parent;
  public Vector3 localPosition;

  public Transform parent
  {
    get => _parent;
    set
    {
      _parent?.children.Remove(this);
      _parent = value;
      _parent?.children.Add(this);
    }
  }
}

public struct Vector3(float x, float y, float z)
{
  public float x = x;
  public float y = y;
  public float z = z;
}

/// <summary>
/// Reads a placeholder bundle: a text file with one asset a line, its name and then the names of the
/// components it carries; lines starting with # are comments. Like the engine's, it reads the stream
/// when assets are loaded from it, so the stream must stay open for the bundle's lifetime.
/// </summary>
public class AssetBundle : Object
{
  private Stream _stream;
  private Dictionary<string, GameObject> _assets;

  public static AssetBundle LoadFromStream(Stream stream) => new AssetBundle { _stream = stream };

  public T LoadAsset<T>(string name) where T : Object => (_assets ??= ReadAssets()).TryGetValue(name, out GameObject asset) ? asset as T : null;

  private Dictionary<string, GameObject> ReadAssets()
  {
    Dictionary<string, GameObject> assets = new();
    foreach (string line in new StreamReader(_stream).ReadToEnd().Split('\n'))
    {
      string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 0 || words[0].StartsWith('#'))
      {
        continue;
      }
      GameObject asset = new GameObject(words[0]);
      foreach (string component in words.Skip(1))
      {
        asset.AddComponent(Type.GetType(component, throwOnError: true));
      }
      assets[asset.name] = asset;
    }
    return assets;
  }
}

public class Renderer : Component
{
  public Material[] sharedMaterials = [];
}

public class Material : Object
{
  public Shader shader;
}

public class Shader : Object
{
  private static readonly Dictionary<string, Shader> EngineShaders = new();

  /// <summary>The engine's own shader of that name, the same object at every call.</summary>
  public static Shader Find(string name) =>
    EngineShaders.TryGetValue(name, out Shader shader) ? shader : EngineShaders[name] = new Shader { name = name };
}
