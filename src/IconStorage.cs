/*
 * Looks up sprites by name from a serialized list, building a name-to-sprite dictionary lazily on
 * the first lookup and logging a warning for unknown names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IconStorage
{
	[Serializable]
	public class IconPair
	{
		public string name;
		public Sprite sprite;
	}

	public List<IconStorage.IconPair> textures;
	private Dictionary<string, Sprite> _dic;

	private Dictionary<string, Sprite> dictionary
	{
		get
		{
			if (this._dic == null)
			{
				// Built once from textures, so later list edits are not seen; with duplicate names
				// the last entry wins because the indexer overwrites.
				this._dic = new Dictionary<string, Sprite>();
				foreach (IconStorage.IconPair current in this.textures)
				{
					this._dic[current.name] = current.sprite;
				}
			}
			return this._dic;
		}
	}

	public Sprite getIcon(string id)
	{
		// A null id returns null without a warning.
		if (id == null)
		{
			return null;
		}
		Dictionary<string, Sprite> icons = this.dictionary;
		if (icons.ContainsKey(id))
		{
			return icons[id];
		}
		Debug.LogWarning("Texture missing " + id);
		return null;
	}
}
