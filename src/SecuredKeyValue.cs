/*
 * Stores values encrypted with Crypto, either in the KeyValue store or as files in
 * PersistantPath's folder, and reads them back as JSON objects or lists. Each logical key maps to
 * two derived strings, and both mix in the key passed to init or a per-call override_key. The
 * storage key comes from Crypto.hash64 and names the entry or file. The data key is passed to
 * Crypto.encode and decode. The public generic methods serialize through toJSON or JSONArray and
 * call the private string writers, and on reads they turn missing or empty data into the supplied
 * default.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Механизм по хранению секретных данных.
/// </summary>
public class SecuredKeyValue
{
    /// <summary>
    /// "_" is used until init is called with a different key.
    /// </summary>
    private static string _storage_key = "_";

    /// <summary>
    /// Holds one cached storage key per key-and-override pair, so the hash is computed once per
    /// pair.
    /// </summary>
    static private Dictionary<string, string> KeyCache = new Dictionary<string, string>();

    public static void init(string key)
    {
        if (key != _storage_key)
        {
            _storage_key = key;
            // The cached hashes include the old storage key, so they would name the wrong entries
            // after a change.
            KeyCache.Clear();
        }
    }

    public static void flush()
    {
        KeyValue.flush();
    }

    static void write(string key, string value, string override_key)
    {
        string data = Crypto.encode(value, getDataKey(key, override_key));
        KeyValue.writeString(getStorageKey(key, override_key), data);
    }

    static void writeToFile(string key, string value, string override_key)
    {
        string data = Crypto.encode(value, getDataKey(key, override_key));
        saveFile(getStorageKey(key, override_key), data);
    }

    static string read(string key, string default_value, string override_key)
    {
        string data = KeyValue.readString(getStorageKey(key, override_key), string.Empty);
        // Empty stored data returns the default without calling decode.
        if (data.Length == 0) return default_value;
        return Crypto.decode(data, getDataKey(key, override_key));
    }

    static string readFile(string name)
    {
        string path = getFilePath(name);
        // With no writable folder, "files" live in the KeyValue store under the same name, which
        // matches what saveFile does.
        if (path == null) return KeyValue.readString(name, null);
        if (File.Exists(path))
        {
            return File.ReadAllText(path);
        }
        return null;
    }

    static string getFilePath(string name)
    {
        var folder = PersistantPath.persistantFolder;
        if (folder == null) return null;
        // Example: "ab/c+d=" becomes "ab__c_p_d=", and then "ab__c_p_dEQL" when '=' is not
        // allowed.
        name = name.Replace("/", "__");
        name = name.Replace("+", "_p_");
		if (!PersistantPath.isAllowedEqualSign) {
			name = name.Replace ("=", "EQL");
		}
        return folder + "/" + name;
    }

    static void saveFile(string name, string content)
    {
        var path = getFilePath(name);
        // This falls back the same way readFile does, so writes and reads agree when no folder
        // exists.
        if (path == null)
        {
            KeyValue.writeString(name, content);
        }
        else
        {
            File.WriteAllText(path, content);
        }
    }

    static string readFromFile(string key, string default_value, string override_key)
    {
        string data = readFile(getStorageKey(key, override_key));
        // A missing file gives null here, which becomes the default.
        if (data == null || data.Length == 0) return default_value;
        return Crypto.decode(data, getDataKey(key, override_key));
    }

    static string getDataKey(string key, string override_key)
    {
        string storage = _storage_key;
        if (override_key != null)
        {
            storage = override_key;
        }
        // Example: key "coins" with storage key "_" and no override gives "coins_data".
        return key + storage + "data";
    }

    static string getStorageKey(string key, string override_key)
    {
        string keyOverride = key;
        if (override_key != null)
        {
            // Example: override "u1" gives the cache key "coins|u1", so each override gets its own
            // cached hash.
            keyOverride += "|" + override_key;
        }
        if (!KeyCache.ContainsKey(keyOverride))
        {
            string storage = _storage_key;
            if (override_key != null)
            {
                storage = override_key;
            }
            // Example: key "coins" with storage key "_" hashes "coins_unity".
            KeyCache[keyOverride] = Crypto.hash64(key + storage + "unity");
        }
        return KeyCache[keyOverride];
    }

    public static void write<T>(string key, T obj, string override_key = null) where T : JSONSupport
    {
        // A null object writes an empty value under the key. It does not remove the entry.
        if (obj == null)
        {
            write(key, string.Empty, override_key);
            return;
        }
        write(key, obj.toJSON().ToString(), override_key);
    }

    public static void writeToFile<T>(string key, T obj, string override_key = null) where T : JSONSupport
    {
        if (obj == null)
        {
            writeToFile(key, string.Empty, override_key);
            return;
        }
        writeToFile(key, obj.toJSON().ToString(), override_key);
    }

    public static void writeArray<T>(string key, System.Collections.Generic.List<T> arr, string override_key = null) where T : JSONSupport
    {
        if (arr == null)
        {
            write(key, string.Empty, override_key);
            return;
        }
        write(key, JSONArray.toArray<T>(arr).ToString(), override_key);
    }

    public static void writeArrayToFile<T>(string key, System.Collections.Generic.List<T> arr, string override_key = null) where T : JSONSupport
    {
        if (arr == null)
        {
            writeToFile(key, string.Empty, override_key);
            return;
        }
        writeToFile(key, JSONArray.toArray<T>(arr).ToString(), override_key);
    }

    public static T read<T>(string key, T default_value, string override_key = null) where T : JSONSupport, new()
    {
        string data = read(key, string.Empty, override_key);
        if (data == null || data.Length == 0) return default_value;
        JSONObject json = new JSONObject(data);
        return JSONObject.read<T>(json);
    }

    public static T readFromFile<T>(string key, T default_value, string override_key = null) where T : JSONSupport, new()
    {
        string data = readFromFile(key, string.Empty, override_key);
        if (data == null || data.Length == 0) return default_value;
        JSONObject json = new JSONObject(data);
        return JSONObject.read<T>(json);
    }

    public static T readFromFileMigrating<T>(string key, T default_value, string override_key = null) where T : JSONSupport, new()
    {
        T result = readFromFile<T>(key, default_value, override_key);
        // readFromFile returns default_value when the file is missing or empty. Migration
        // therefore only runs when the caller passes a null default.
        if (result != null) return result;
        Debug.LogWarning("No saved data for key=" + key);
        result = read<T>(key, default_value, override_key);
        if (result != null)
        {
            Debug.LogWarning("Migrate date from player prefs=" + key);
            // The data is written to the file first, and only then is the old KeyValue entry
            // overwritten with an empty value.
            writeToFile<T>(key, result, override_key);
            write<T>(key, null, override_key);
        }
        return result;
    }

    public static List<T> readArray<T>(string key, string override_key = null) where T : JSONSupport, new()
    {
        string data = read(key, string.Empty, override_key);
        // Missing data gives a new empty list, never null, unlike the object readers.
        if (data == null || data.Length == 0) return new List<T>();
        JSONArray json = new JSONArray(data);
        return JSONArray.read<T>(json);
    }

    public static List<T> readArrayFromFile<T>(string key, string override_key = null) where T : JSONSupport, new()
    {
        string data = readFromFile(key, string.Empty, override_key);
        if (data == null || data.Length == 0) return new List<T>();
        JSONArray json = new JSONArray(data);
        return JSONArray.read<T>(json);
    }

}
