// Stand-in for the BepInEx mod loader, which can't be had here: the plugin attribute, the plugin base
// class and its config file, with only the members that the mod calls.
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
  [AttributeUsage(AttributeTargets.Class)]
  public class BepInPlugin : Attribute
  {
    public BepInPlugin(string guid, string name, string version)
    {
      GUID = guid;
    }

    public string GUID { get; }
  }

  public abstract class BaseUnityPlugin : MonoBehaviour
  {
    /// <summary>The plugin's config file, BepInEx/config/GUID.cfg under the working directory.</summary>
    public ConfigFile Config { get; }

    protected BaseUnityPlugin()
    {
      Config = new ConfigFile(Path.Combine("BepInEx", "config", GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));
    }
  }
}

namespace BepInEx.Configuration
{
  public class ConfigFile(string path)
  {
    /// <summary>
    /// Reads "key = value" under "[section]" from the file; where the file lacks it, writes the default
    /// there with its description, for the user to edit.
    /// </summary>
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
    {
      string current = "";
      foreach (string raw in File.Exists(path) ? File.ReadAllLines(path) : [])
      {
        string line = raw.Trim();
        string[] parts = line.Split('=', 2);
        if (line.StartsWith('['))
        {
          current = line.Trim('[', ']');
        }
        else if (current == section && parts.Length == 2 && parts[0].Trim() == key)
        {
          return new ConfigEntry<T> { Value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(parts[1].Trim()) };
        }
      }
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.AppendAllText(path, $"[{section}]\n# {description}\n{key} = {defaultValue}\n\n");
      return new ConfigEntry<T> { Value = defaultValue };
    }
  }

  public class ConfigEntry<T>
  {
    public T Value { get; set; }
  }
}
