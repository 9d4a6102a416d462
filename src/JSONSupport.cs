using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// Совместная работа с Json
/// </summary>
[System.Serializable]
public class JSONSupport
{
	public virtual JSONObject toJSON()
	{
		return new JSONObject();
	}
	
	public virtual void fromJSON(JSONObject obj)
	{
		
	}
}

/// <summary>
/// В случае неопределенности данных, помогает конвертировать и понять что там внутри
/// </summary>
public class JSONType
{
	private object _root;
	
	public JSONType(object obj)
	{
		_root = obj;
	}
	
	public JSONObject toObject()
	{
		return toObject(_root);
	}
	
	public JSONArray toArray()
	{
		return toArray(_root);
	}
	
	public static JSONObject toObject(object obj)
	{
		if (obj is Dictionary<string, object>)
		{
			return new JSONObject((Dictionary<string, object>)obj);
		}
		
		return null;
	}
	
	public static JSONArray toArray(object obj)
	{
		if (obj is List<object>)
		{
			return new JSONArray(obj as List<object>);
		}
		
		return null;
	}
	
	public static JSONType createEmptyObject()
	{
		return new JSONType(new JSONObject().root);
	}
}

/// <summary>
/// Позволить обрабатывать Json объекты
/// Внутрии это обычный Dictionary<string, object>
/// </summary>
public class JSONObject
{
	private IDictionary<string, object> _root;
	
	public JSONObject()
	{
		_root = new Dictionary<string, object>();
	}
	
	public JSONObject(IDictionary<string, object> obj)
	{
		_root = obj;
	}
	
	public JSONObject(string json)
	{
		_root = Json.Deserialize(json) as Dictionary<string, object>;
		if (_root == null)
		{
			_root = new Dictionary<string, object>();
		}
	}
		
	public bool hasKey(string key)
	{
		return _root.ContainsKey(key);
	}
	
	public ICollection<string> Keys
	{
		get
		{
			return _root.Keys;
		}
	}

	/// <summary>
	/// возвращает не распакованный объект. это может быть List`, Dictionary`, string, float, int, bool, long
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="key">Key.</param>
	public JSONType get(string key)
	{
		if (_root.ContainsKey(key))
		{
			return new JSONType(_root[key]);
		}
		
		return null;
	}

	/// <summary>
	/// возвращает Json объект
	/// может вернуть null если это не Dictionary`
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="key">Key.</param>
	public JSONObject getObject(string key)
	{
		object obj = null;
		if (_root.TryGetValue(key, out obj))
		{
			return JSONType.toObject(obj);
		}
		
		return null;
	}
	
	public void set(string key, JSONObject obj)
	{
		_root[key] = obj.root;
	}

	/// <summary>
	/// Возвращает строковое значение по-умолчанию возвращает null если ключа нет в словаре
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
	public string getString(string key)
	{
		if (hasKey(key))
		{
			return _root[key] as string;
		}
		
		return null;
	}
	
	public void set(string key, string val)
	{
		_root[key] = val;
	}
	/// <summary>
	/// Считывает int. В случае ошибки возвращает 0
	/// </summary>
	public int getInt(string key)
	{
		try
		{
			if (hasKey(key))
			{
				return Convert.ToInt32(_root[key]);
			}
		}
		catch (Exception e)
		{
		}

		return 0;
	}
	/// <summary>
	/// Считывает float. Если ключа нет, возвращает 0
	/// </summary>
	public float getFloat(string key)
	{
		if(hasKey(key))
		{
			return Convert.ToSingle(_root[key]);
		}
		
		return 0;
	}
	
	public void set(string key, int val)
	{
		_root[key] = val;
	}

    public long getLong(string key)
    {
        if (hasKey(key))
        {
            return Convert.ToInt64(_root[key]);
        }

        return 0;
    }

    public void set(string key, long val)
    {
        _root[key] = val;
    }
	/// <summary>
	/// Считывает bool. Если ключа нет, возвращает false
	/// </summary>
	public bool getBool(string key)
	{
		if (hasKey(key))
		{
			return Convert.ToBoolean(_root[key]);
		}

		return false;
	}
	
	public void set(string key, bool val)
	{
		_root[key] = val;
	}

	/// <summary>
	/// Возвращает JSONArray или NULL если это не массив
	/// </summary>
	/// <returns>The array.</returns>
	/// <param name="key">Key.</param>
	public JSONArray getArray(string key)
	{
		object obj = null;
		if (_root.TryGetValue(key, out obj))
		{
			return JSONType.toArray(obj);
		}
		
		return null;
	}
	
	public void set(string key, JSONArray obj)
	{
		_root[key] = obj.root;
	}

	public void set(string key, float val)
	{
		_root[key] = val;
	}
	
	public void set<T>(string key, List<T> obj) where T : JSONSupport 
	{
		set(key, JSONArray.toArray(obj));
	}
	
	public override string ToString()
	{
		return Json.Serialize(_root);
	}
	
	public static JSONObject createEmpty()
	{
		return new JSONObject();
	}
	
	public static JSONObject createFromString(string json)
	{
		return new JSONObject(json);
	}

	public IDictionary<string, object> root
	{
		get
		{
			return _root;
		}
	}
	
	/// <summary>
	/// Десериализация объектов JSONSupport
	/// </summary>
	public static T read<T>(JSONObject obj) where T : JSONSupport, new()
	{
		T result = new T();
		result.fromJSON(obj);
		return result;
	}
}

/// <summary>
/// В итоге это просто List<object> но с некоторыми хэлпер методами чтоб было проще сделать приведение к нужному типу
/// </summary>
public class JSONArray
{
	private List<object> _root;
	
	public JSONArray()
	{
		_root = new List<object>();
	}

	public JSONArray(List<object> list)
	{
		_root = list;
	}
	
	public JSONArray(string json)
	{
		_root = Json.Deserialize(json) as List<object>;
		if (_root == null)
		{
			_root = new List<object>();
		}
	}
	
	public List<object> root
	{
		get
		{
			return _root;
		}
	}
	
	public int Count
	{
		get
		{
			return _root.Count;
		}
	}
	
	public int getInt(int index)
	{
		if (index < Count)
		{
			try 
			{
				return Convert.ToInt32(_root[index]);
			}
			catch (Exception e)
			{
				
			}
		}
		return 0;
	}

    public long getLong(int index)
    {
        if (index < Count)
        {
            return Convert.ToInt64(_root[index]);
        }
        return 0;
    }
	
	public float getFloat(int index)
	{
		if (index < Count)
		{
			return Convert.ToSingle(_root[index]);
		}
		return 0;
	}
	
	public string getString(int index)
	{
		if (index < Count)
		{
			return _root[index] as string;
		}
		return string.Empty;
	}
	
	public JSONObject getObject(int index)
	{
		if (index < Count)
		{
			Dictionary<string, object> obj = _root[index] as Dictionary<string, object>;
			if (obj != null)
			{
				return new JSONObject(obj);
			}
		}
		return null;
	}
	
	public JSONArray getArray(int index)
	{
		if (index < Count)
		{
			return JSONType.toArray(_root[index]);
		}
		return null;
	}
	
	public void Add(JSONObject obj)
	{
		_root.Add(obj.root);
	}

	/// <summary>
	/// десериализация массива в некий объект T. Следует заметить, что объекты ожидаются JSONObject а не JSONArray
	/// </summary>
	/// <param name="arr">Arr.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static List<T> read<T>(JSONArray arr) where T : JSONSupport, new()
	{
		List<T> result = new List<T>();
		if (arr != null)
		{
			var count = arr.Count;
			for (int i = 0; i < count; i++)
			{
				result.Add(JSONObject.read<T>(arr.getObject(i)));
			}
		}
		return result;
	}
	/// <summary>
	/// Десериализует массив Инт
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="arr">Arr.</param>
	public static List<int> readInt(JSONArray arr)
	{
		List<int> result = new List<int>();
		if (arr != null)
		{
			var count = arr.Count;
			for (int i = 0; i < count; i++)
			{
				result.Add(arr.getInt(i));
			}
		}
		return result;
	}

	/// <summary>
	/// Десериализует массив строк
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="arr">Arr.</param>
	public static List<string> readString(JSONArray arr)
	{
		List<string> result = new List<string>();
		if (arr != null)
		{
			var count = arr.Count;
			for (int i = 0; i < count; i++)
			{
				result.Add(arr.getString(i));
			}
		}
		return result;
	}
	
	public static JSONArray toArray<T>(List<T> arr) where T : JSONSupport
	{
		JSONArray res = new JSONArray();
		foreach (var a in arr)
		{
			res._root.Add(a.toJSON().root);
		}
		
		return res;
	}
	
	private static JSONArray toArraySimple<T>(List<T> arr)
	{
		JSONArray res = new JSONArray();
		var root = res._root;
		foreach (var a in arr)
		{
			root.Add(a);
		}
		
		return res;
	}
	
	public static JSONArray toArray(List<string> arr)
	{
		return toArraySimple(arr);
	}
	
	public static JSONArray toArray(List<int> arr)
	{
		return toArraySimple(arr);
	}
	
	public override string ToString()
	{
		return Json.Serialize(_root);
	}
}
