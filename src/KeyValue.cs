/*
 * Small persistent store of named ints, longs and strings, used like player preferences. All
 * values live in one JSON object file under Application.persistentDataPath, read on first use.
 * Writes change memory only and mark the store dirty; flush writes the file. A missing key, or a
 * value of another kind, reads as the caller's default. When the file can't be written the values
 * stay in memory for this run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class KeyValue
{
	private const string FileName = "keyvalue.json";

	private static JSONObject _values;
	private static bool _dirty = false;

	private static string filePath
	{
		get {
			return Path.Combine(Application.persistentDataPath, FileName);
		}
	}

	private static JSONObject values
	{
		get {
			if (_values == null) {
				_values = load();
			}
			return _values;
		}
	}

	private static JSONObject load()
	{
		try {
			string path = filePath;
			if (File.Exists(path)) {
				return new JSONObject(File.ReadAllText(path));
			}
		} catch (Exception e) {
			Debug.LogWarning("KeyValue: can't read " + FileName + ": " + e.Message);
		}
		return new JSONObject();
	}

	public static void flush()
	{
		if (!_dirty || _values == null) {
			return;
		}
		try {
			string path = filePath;
			string folder = Path.GetDirectoryName(path);
			if (folder.Length > 0 && !Directory.Exists(folder)) {
				Directory.CreateDirectory(folder);
			}
			File.WriteAllText(path, _values.ToString());
			_dirty = false;
		} catch (Exception e) {
			Debug.LogWarning("KeyValue: can't write " + FileName + ": " + e.Message);
		}
	}

	private static bool isNumber(object value)
	{
		return value is long || value is int || value is double || value is float;
	}

	public static int readInt(string key, int default_value)
	{
		JSONObject obj = values;
		if (obj.hasKey(key) && isNumber(obj.root[key])) {
			return obj.getInt(key);
		}
		return default_value;
	}

	public static void writeInt(string key, int value)
	{
		values.set(key, value);
		_dirty = true;
	}

	public static long readLong(string key, long default_value)
	{
		JSONObject obj = values;
		if (obj.hasKey(key) && isNumber(obj.root[key])) {
			return obj.getLong(key);
		}
		return default_value;
	}

	public static void writeLong(string key, long value)
	{
		values.set(key, value);
		_dirty = true;
	}

	/// <summary>
	/// Returns null when the key is missing.
	/// </summary>
	public static string readString(string key)
	{
		return readString(key, null);
	}

	public static string readString(string key, string default_value)
	{
		string value = values.getString(key);
		if (value == null) {
			return default_value;
		}
		return value;
	}

	public static void writeString(string key, string value)
	{
		// A null string is kept as empty, so it reads back as a string and not as missing.
		values.set(key, value == null ? string.Empty : value);
		_dirty = true;
	}
}
