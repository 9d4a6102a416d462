// Stand-in for UnityEngine's Resources and TextAsset. Text data is read from the Resources folder next to the
// binaries (<path>.json, .txt or .bytes; the csproj copies src/Resources there); art (Sprite, Texture2D,
// AudioClip, ...) is always a blank placeholder named after the file. A GameObject (prefab) load gives null.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		public TextAsset() : this("") { }

		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }

		internal TextAsset(byte[] bytes) { _bytes = bytes; }

		public byte[] bytes { get { return _bytes; } }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] _text_extensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };

		// The folder read from; defaults to Resources/ beside the binaries.
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// A text file when one exists, else a blank Texture2D (the untyped loads are textures).
		public static Object Load(string path)
		{
			TextAsset text = loadText(path);
			return text != null ? text : makeAsset(typeof(Texture2D), Path.GetFileName(path));
		}

		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset)) return loadText(path);
			if (type == typeof(Object)) return Load(path);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
			return makeAsset(type, Path.GetFileName(path));
		}

		public static ResourceRequest LoadAsync(string path)
		{
			ResourceRequest request = new ResourceRequest();
			request.asset = Load(path);
			request._done = true;
			return request;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			ResourceRequest request = new ResourceRequest();
			request.asset = Load<T>(path);
			request._done = true;
			return request;
		}

		public static void UnloadAsset(Object assetToUnload) { }

		static TextAsset loadText(string path)
		{
			foreach (string ext in _text_extensions)
			{
				string file = Path.Combine(folder, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		// A blank, named asset of the given type (for a Texture field, a Texture2D); null for types it can't make.
		internal static Object makeAsset(Type type, string name)
		{
			if (type == typeof(Object) || !typeof(Object).IsAssignableFrom(type)) return null;
			if (type.IsAssignableFrom(typeof(Texture2D))) type = typeof(Texture2D);
			if (type.IsAbstract) return null;
			Object asset;
			try { asset = (Object)Activator.CreateInstance(type, true); }
			catch (Exception) { return null; }
			asset.name = name;
			return asset;
		}
	}
}
