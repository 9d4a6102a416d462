/*
 * Merges name-to-number tables; the first value added for a key wins, and reverse lookup scans
 * them.
 */
using System.Collections.Generic;

public class StringToInt
{
	private Dictionary<string, int> _dic = new Dictionary<string, int>();
	public string invertValue(int id){
		foreach(var item in _dic)
		{
			if(item.Value == id) return item.Key;
		}
		return null;
	}
	public void addDictionary(Dictionary<string, int> dic)
	{
		if(dic == null) return;
		foreach(var item in dic)
		{
			if(!_dic.ContainsKey(item.Key))
				_dic[item.Key] = item.Value;
		}
	}
	/// <summary>
	/// Throws KeyNotFoundException for unknown keys, so check hasValue first.
	/// </summary>
	public int getValue(string key){
		return _dic[key];
	}
	public bool hasValue(string key){
		return _dic.ContainsKey(key);
	}
}
