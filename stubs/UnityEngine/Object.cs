// Stand-in for UnityEngine.Object: a plain managed object with a name and a "destroyed" mark. A destroyed
// object compares equal to null (== / != / implicit bool) like Unity's; Destroy is deferred to the end of
// the frame (EngineLoop), DestroyImmediate acts at once; Instantiate clones a GameObject tree (Clone.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61,
	}

	public class Object
	{
		static int _next_id;

		internal bool _destroyed;
		internal string _name = "";
		int _id = ++_next_id;

		public HideFlags hideFlags { get; set; }

		// Never null: a null assignment stores "".
		public virtual string name
		{
			get { return _name; }
			set { _name = value ?? ""; }
		}


		// A field-by-field copy with its own id (Instantiate of an asset).
		internal Object copy()
		{
			Object o = (Object)MemberwiseClone();
			o._id = ++_next_id;
			return o;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool alive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

		public static implicit operator bool(Object o) { return alive(o); }

		// Unity's rule: a destroyed object equals null; two live objects are equal only if they are the same.
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null)) return !alive(b);
			if (ReferenceEquals(b, null)) return !alive(a);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && !alive(this);
		}

		public override int GetHashCode() { return _id; }

		// Deferred to the end of the current (or next) frame, or t seconds of game time later.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!alive(obj)) return;
			EngineLoop.queueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { EngineLoop.destroyNow(obj); }

		// Nothing is ever unloaded by a scene change here.
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		// Components (any enabled state) on active objects, or the active GameObjects themselves.
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> res = new List<T>();
			foreach (GameObject go in EngineLoop.objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (go is T g) { res.Add(g); continue; }
				foreach (Component c in go._components)
					if (!c._destroyed && c is T tc) res.Add(tc);
			}
			return res.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone.instantiate(original, null); }

		public static Object Instantiate(Object original, Transform parent) { return Clone.instantiate(original, parent); }

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			return Clone.instantiate(original, parent);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone.instantiate(original, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone.instantiate(original, parent);
		}
	}
}
