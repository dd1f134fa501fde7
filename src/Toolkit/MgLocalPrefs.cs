using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The app's own preferences, kept in a JSON file under Application.persistentDataPath. A new instance is made when
/// that folder changes.
/// </summary>
public class MgLocalPrefs
{
    private const string fileName = "mglocalprefs.json";

    private static MgLocalPrefs _instance;
    public static MgLocalPrefs instance
    {
        get
        {
            var path = Path.Combine(Application.persistentDataPath, fileName);
            if (_instance == null || _instance._path != path)
            {
                _instance = new MgLocalPrefs(path);
            }
            return _instance;
        }
    }

    private readonly string _path;
    private readonly Dictionary<string, int> _ints;
    private bool _dirty;

    private MgLocalPrefs(string path)
    {
        _path = path;
        _ints = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path))
            : new Dictionary<string, int>();
    }

    public bool HasKey(string key)
    {
        return _ints.ContainsKey(key);
    }

    /// <summary>Reads the key into value; false, with value unchanged, when there is no such key.</summary>
    public bool GetInt(string key, ref int value)
    {
        int stored;
        if (!_ints.TryGetValue(key, out stored))
        {
            return false;
        }
        value = stored;
        return true;
    }

    public void SetInt(string key, int value)
    {
        _ints.SafeSet(key, value);
        _dirty = true;
    }

    /// <summary>Writes the changes to the file; with force, writes even when nothing changed.</summary>
    public void Save(bool force = false)
    {
        if (!_dirty && !force)
        {
            return;
        }
        File.WriteAllText(_path, JsonSerializer.Serialize(_ints));
        _dirty = false;
    }
}
