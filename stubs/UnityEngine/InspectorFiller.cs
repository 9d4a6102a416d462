// Part of the UnityEngine stand-in (not a Unity type): what Unity's scene/prefab deserializer would leave in a
// component's serialized fields (public, or [SerializeField] non-public; not [NonSerialized], static, readonly or
// delegates), since no scene files exist. Only null fields are filled:
//   string -> ""; List<T>/T[] -> empty; UnityEvent and [Serializable] plain classes -> new instances (filled too);
//   a Component -> a new active placeholder child named after the field carrying a new, filled component of that
//     type (abstract types stay null) - except that a type the scene root is an instance of gets the root,
//     another scene class (ISceneLayer) stays null, and a type being filled higher up gets that component;
//   a GameObject -> a blank placeholder child; art (Sprite, Texture2D, AudioClip...) -> a blank named asset.
// Depth is limited (maxDepth). Then the inspector.json "fields" entries for the class ("Class.field": value;
// number, string, bool, a list or a Vector3's {x, y, z}; a number for a list gives that many blank entries; a string
// for a component/GameObject gives a placeholder of that name; for a GameObject, a component class's name, or an
// object {class: {field: value} or null, ...}, gives a prefab carrying those components; "@a.b" is the object at that
// field path from the scene root, filled first if still unset: one object shared by two fields; a step naming no
// field is the child object of that name) are applied, then a scene root's own values from the scene table (its
// fields named there are never blank-filled, so null stays null), and OnAfterDeserialize is called.
// A false for a component/GameObject field gives a placeholder of the field's name that starts hidden.
// Entry points: the scene builder (SceneManager.cs), placeholder GetComponent (GameObject.cs), and
// fillInspectorFields(c) for anyone else (e.g. NGUITools clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class InspectorFiller
	{
		public static int maxDepth = 6;
		public static int maxPlaceholders = 3000;

		sealed class Ctx
		{
			public Component root;
			public Dictionary<string, object> values;
			public readonly List<Component> chain = new List<Component>();
			public readonly HashSet<object> visited = new HashSet<object>(ReferenceEqualityComparer.Instance);
			public int created;
		}

		static readonly object Skip = new object();
		static readonly Dictionary<Type, FieldInfo[]> _serialized = new Dictionary<Type, FieldInfo[]>();
		static Dictionary<string, List<string>> _scenes;
		static Dictionary<string, Dictionary<string, object>> _scene_parts;
		static Dictionary<string, List<KeyValuePair<string, object>>> _fields;
		static Type _scene_layer;

		// Fills c's unset serialized fields (see above), the owning scene root being the nearest ISceneLayer
		// component on c's object or above it. Safe to call again: only null fields change, and entries reapply.
		public static void fillInspectorFields(Component c)
		{
			if (Object.alive(c)) fill(c, findRoot(c));
		}

		internal static void fill(Component c, Component root)
		{
			Ctx ctx = new Ctx();
			ctx.root = root;
			if (c == root) ctx.values = sceneValues(c);
			fillObject(c, c.gameObject, ctx, 0, !c._awoken);
		}

		// The scene's own values for a root class ({class: {field: value}} in the scene table), or null.
		static Dictionary<string, object> sceneValues(Component root)
		{
			load();
			Dictionary<string, object> parts;
			object v = null;
			if (_scene_parts.TryGetValue(root.gameObject.name, out parts) && !parts.TryGetValue(root.GetType().FullName, out v)) parts.TryGetValue(root.GetType().Name, out v);
			return v as Dictionary<string, object>;
		}

		// The scene table's children of a scene root (keys naming no class: {child: {class: {field: value} or null}}),
		// built under the root before its classes.
		internal static void addChildren(GameObject root)
		{
			load();
			Dictionary<string, object> parts;
			if (!_scene_parts.TryGetValue(root.name, out parts)) return;
			Ctx ctx = new Ctx();
			foreach (KeyValuePair<string, object> kv in parts)
				if (findType(kv.Key) == null && kv.Value is Dictionary<string, object> components && !addComponents(components, placeholder(kv.Key, root, ctx, 0), ctx, 0))
					Debug.LogWarning("inspector.json: can't build " + root.name + "." + kv.Key);
		}

		// A placeholder's GetComponent of a missing type.
		internal static Component addFilled(GameObject go, Type type)
		{
			return go.addComponent(type, c => fill(c, findRoot(c)));
		}

		internal static void reset()
		{
			_scenes = null;
			_scene_parts = null;
			_fields = null;
		}

		static Component findRoot(Component c)
		{
			for (Transform t = c.transform; t != null; t = t._parent)
				foreach (Component k in t._gameObject._components)
					if (isSceneLayer(k.GetType())) return k;
			return null;
		}

		static void fillObject(object target, GameObject owner, Ctx ctx, int depth, bool fresh)
		{
			if (!ctx.visited.Add(target)) return;
			Component comp = target as Component;
			if (comp != null) ctx.chain.Add(comp);
			foreach (FieldInfo f in serializedFields(target.GetType()))
			{
				object v = f.GetValue(target);
				if (v == null)
				{
					if (isReference(target.GetType(), f.Name) || target == ctx.root && ctx.values != null && ctx.values.ContainsKey(f.Name)) continue;
					v = blank(f.FieldType, f.Name, owner, ctx, depth);
					if (v != null) f.SetValue(target, v);
				}
				else if (isPlainSerializable(v.GetType())) fillObject(v, owner, ctx, depth + 1, fresh);
			}
			applyEntries(target, owner, ctx, depth);
			if (target == ctx.root && ctx.values != null && !apply(target, ctx.values, owner, ctx, depth))
				Debug.LogWarning("inspector.json: can't set the fields of " + owner.name + "." + target.GetType().Name);
			if (fresh && target is ISerializationCallbackReceiver r)
			{
				try { r.OnAfterDeserialize(); }
				catch (Exception e) { Debug.LogException(e, comp); }
			}
			if (comp != null) ctx.chain.RemoveAt(ctx.chain.Count - 1);
		}

		static object blank(Type ft, string name, GameObject owner, Ctx ctx, int depth)
		{
			if (ft == typeof(string)) return "";
			if (ft.IsArray) return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
			if (isList(ft)) return Activator.CreateInstance(ft);
			if (ft == typeof(GameObject)) return placeholder(name, owner, ctx, depth);
			if (typeof(Component).IsAssignableFrom(ft)) return component(ft, name, owner, ctx, depth);
			if (typeof(Object).IsAssignableFrom(ft)) return Resources.makeAsset(ft, name);
			if (!isPlainSerializable(ft) || ft.IsAbstract || ft.ContainsGenericParameters) return null;
			object o;
			try { o = Activator.CreateInstance(ft, true); }
			catch (Exception) { return null; }
			fillObject(o, owner, ctx, depth + 1, true);
			return o;
		}

		static GameObject placeholder(string name, GameObject owner, Ctx ctx, int depth)
		{
			if (depth >= maxDepth || ctx.created >= maxPlaceholders) return null;
			ctx.created++;
			GameObject go = new GameObject(name);
			go.isPlaceholder = true;
			if (owner != null) go.transform.SetParent(owner.transform, false);
			return go;
		}

		static bool apply(object target, Dictionary<string, object> d, GameObject owner, Ctx ctx, int depth)
		{
			foreach (KeyValuePair<string, object> kv in d)
			{
				FieldInfo f = findField(target.GetType(), kv.Key);
				object v = f == null ? Skip : convert(kv.Value, f.FieldType, kv.Key, owner, ctx, depth + 1);
				if (v == Skip) return false;
				f.SetValue(target, v);
			}
			return true;
		}

		// A prefab carrying components (class name -> its field values, or null): inactive, as an asset is, so it
		// runs nothing itself.
		static GameObject asset(Dictionary<string, object> components, string name, GameObject owner, Ctx ctx, int depth)
		{
			GameObject go = placeholder(name, owner, ctx, depth);
			if (go == null) return null;
			go._activeSelf = false;
			go.isAsset = true;
			return addComponents(components, go, ctx, depth) ? go : null;
		}

		static bool addComponents(Dictionary<string, object> components, GameObject go, Ctx ctx, int depth)
		{
			foreach (KeyValuePair<string, object> kv in components)
			{
				Type type = findType(kv.Key);
				Dictionary<string, object> values = kv.Value as Dictionary<string, object>;
				if (type == null || !typeof(Component).IsAssignableFrom(type)) return false;
				go.addComponent(type, c => {
					if (values != null) apply(c, values, go, ctx, depth);
					fillObject(c, go, ctx, depth + 1, true);
				});
			}
			return true;
		}

		static bool specific(Type t) { return t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); }

		static Component component(Type ft, string name, GameObject owner, Ctx ctx, int depth)
		{
			if (Object.alive(ctx.root) && ft.IsInstanceOfType(ctx.root) && specific(ft)) return ctx.root;
			for (int i = ctx.chain.Count - 1; i >= 0; i--)
				if (ctx.chain[i].GetType() == ft) return ctx.chain[i];
			if (isSceneLayer(ft) || ft.IsAbstract || ft.IsInterface || !specific(ft)) return null;
			GameObject go = placeholder(name, owner, ctx, depth);
			if (go == null) return null;
			if (ft == typeof(Transform)) return go.transform;
			return go.addComponent(ft, c => fillObject(c, go, ctx, depth + 1, true));
		}

		static void applyEntries(object target, GameObject owner, Ctx ctx, int depth)
		{
			load();
			if (_fields.Count == 0) return;
			List<Type> types = new List<Type>();
			for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
			foreach (Type t in types)
			{
				List<KeyValuePair<string, object>> entries;
				if (!_fields.TryGetValue(t.FullName, out entries) && !_fields.TryGetValue(t.Name, out entries)) continue;
				foreach (KeyValuePair<string, object> e in entries)
				{
					FieldInfo f = findField(target.GetType(), e.Key);
					if (f == null)
					{
						Debug.LogWarning("inspector.json: no field " + t.Name + "." + e.Key);
						continue;
					}
					object v = convert(e.Value, f.FieldType, e.Key, owner, ctx, depth);
					if (v == Skip) Debug.LogWarning("inspector.json: can't set " + t.Name + "." + e.Key + " from " + e.Value);
					else f.SetValue(target, v);
				}
			}
		}

		// The field has an "@a.b" entry: it is set from there, with no blank of its own first.
		static bool isReference(Type type, string name)
		{
			load();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				List<KeyValuePair<string, object>> entries;
				if (!_fields.TryGetValue(t.FullName, out entries) && !_fields.TryGetValue(t.Name, out entries)) continue;
				foreach (KeyValuePair<string, object> e in entries)
					if (e.Key == name && e.Value is string s && s.StartsWith("@")) return true;
			}
			return false;
		}

		static FieldInfo findField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) return f;
			}
			return null;
		}

		static object convert(object json, Type ft, string name, GameObject owner, Ctx ctx, int depth)
		{
			if (json == null) return null;
			try
			{
				if (ft == typeof(string)) return Convert.ToString(json, CultureInfo.InvariantCulture);
				if (ft.IsEnum) return json is string s ? Enum.Parse(ft, s, true) : Enum.ToObject(ft, Convert.ToInt64(json));
				if (ft.IsPrimitive) return Convert.ChangeType(json, ft, CultureInfo.InvariantCulture);
				Type elem = elementType(ft);
				if (elem != null)
				{
					List<object> items = json as List<object>;
					if (items == null && json is long n) items = new List<object>(new object[n]);
					if (items == null) return Skip;
					IList list = ft.IsArray ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < items.Count; i++)
					{
						object v = items[i] == null ? (elem.IsValueType ? Activator.CreateInstance(elem) : blank(elem, name + i, owner, ctx, depth))
							: convert(items[i], elem, name + i, owner, ctx, depth);
						if (v == Skip) return Skip;
						if (ft.IsArray) list[i] = v;
						else list.Add(v);
					}
					return list;
				}
				if (json is string cls && ft == typeof(GameObject) && findType(cls) is Type ct && typeof(Component).IsAssignableFrom(ct))
					return asset(new Dictionary<string, object> { { cls, null } }, cls, owner, ctx, depth);
				if (json is Dictionary<string, object> prefab && ft == typeof(GameObject))
					return asset(prefab, name, owner, ctx, depth);
				if (json is string path && path.StartsWith("@") && typeof(Object).IsAssignableFrom(ft))
					return fromRoot(path.Substring(1), ctx, ft);
				if (json is string placeholderName && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) || typeof(Object).IsAssignableFrom(ft)))
					return blank(ft, placeholderName, owner, ctx, depth);
				if (json is false && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)))
				{
					object o = blank(ft, name, owner, ctx, depth);
					(o as GameObject ?? (o as Component)?.gameObject)?.SetActive(false);
					return o;
				}
				if (json is Dictionary<string, object> d && (isPlainSerializable(ft) || ft == typeof(Vector3)))
				{
					object o = Activator.CreateInstance(ft, true);
					if (!apply(o, d, owner, ctx, depth)) return Skip;
					fillObject(o, owner, ctx, depth + 1, true);
					return o;
				}
			}
			catch (Exception) { }
			return Skip;
		}

		// The object at a field path from the scene root ("panel.aims"), each unset step filled as the root's own fill would;
		// a step naming no field is the child object of that name (a blank placeholder if there is none).
		// A first step the root lacks is a field of the nearest component being filled (a prefab's own parts); a
		// component of another type on the object found is taken through GetComponent ("@" alone: on its own object).
		static object fromRoot(string path, Ctx ctx, Type ft)
		{
			string[] steps = path.Length == 0 ? new string[0] : path.Split('.');
			object o = steps.Length == 0 ? ctx.chain[ctx.chain.Count - 1] : ctx.root;
			if (steps.Length > 0 && !(o is Component r && findField(r.GetType(), steps[0]) != null))
				for (int i = ctx.chain.Count - 1; i >= 0; i--)
					if (findField(ctx.chain[i].GetType(), steps[0]) != null) { o = ctx.chain[i]; break; }
			int depth = 0;
			foreach (string step in steps)
			{
				Component c = o as Component;
				GameObject go = c != null ? c.gameObject : o as GameObject;
				FieldInfo f = c == null ? null : findField(c.GetType(), step);
				if (f == null && go == null) return Skip;
				if (f == null) o = go.transform.Find(step) is Transform child ? child.gameObject : placeholder(step, go, ctx, depth);
				else
				{
					o = f.GetValue(c);
					if (o == null) f.SetValue(c, o = blank(f.FieldType, step, c.gameObject, ctx, depth));
				}
				depth++;
			}
			if (o is Component found && !ft.IsInstanceOfType(found) && typeof(Component).IsAssignableFrom(ft)) return found.gameObject.GetComponent(ft);
			if (o is GameObject g && typeof(Component).IsAssignableFrom(ft)) return g.GetComponent(ft);
			return o;
		}

		static bool isList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static Type elementType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			return isList(t) ? t.GetGenericArguments()[0] : null;
		}

		// A [Serializable] class (or a UnityEvent) of the game or the stand-ins (not a .NET collection, delegate or engine object).
		internal static bool isPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsArray && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static bool serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Assembly != typeof(object).Assembly;
			Type elem = elementType(t);
			if (elem != null) return serializable(elem);
			return isPlainSerializable(t);
		}

		// The fields Unity would serialize, base class first (cached).
		internal static FieldInfo[] serializedFields(Type type)
		{
			FieldInfo[] res;
			if (_serialized.TryGetValue(type, out res)) return res;
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
			List<FieldInfo> list = new List<FieldInfo>();
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (serializable(f.FieldType)) list.Add(f);
				}
			res = list.ToArray();
			_serialized[type] = res;
			return res;
		}

		// The classes on a scene's root: the inspector.json scene table (a class name, a list of them, or an object
		// {class: {field: value} or null, child: {class: {field: value} or null}}: the scene's own values), else the
		// class `name`, `name`Scene or `name`PopUp deriving from ISceneLayer (any MonoBehaviour when there is no
		// ISceneLayer). Empty if none.
		internal static List<Type> sceneRootTypes(string name)
		{
			load();
			List<Type> res = new List<Type>();
			List<string> classes;
			if (_scenes.TryGetValue(name, out classes))
			{
				foreach (string cls in classes)
				{
					Type t = findType(cls);
					if (t != null) res.Add(t);
					else Debug.LogError("inspector.json: no class " + cls + " for scene " + name);
				}
				return res;
			}
			Type layer = sceneLayer();
			foreach (string n in new string[] { name, name + "Scene", name + "PopUp" })
			{
				Type t = findType(n);
				if (t != null && !t.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(t) && (layer == null || layer.IsAssignableFrom(t)))
				{
					res.Add(t);
					break;
				}
			}
			return res;
		}

		static Type findType(string name)
		{
			Type t = typeof(EngineLoop).Assembly.GetType(name);
			if (t != null) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name);
				if (t != null) return t;
			}
			return null;
		}

		static Type sceneLayer()
		{
			if (_scene_layer == null) _scene_layer = typeof(EngineLoop).Assembly.GetType("ISceneLayer");
			return _scene_layer;
		}

		static bool isSceneLayer(Type t)
		{
			Type layer = sceneLayer();
			return layer != null && layer.IsAssignableFrom(t);
		}

		// Reads Resources/inspector.json once (again after EngineLoop.Reset).
		static void load()
		{
			if (_scenes != null) return;
			_scenes = new Dictionary<string, List<string>>();
			_scene_parts = new Dictionary<string, Dictionary<string, object>>();
			_fields = new Dictionary<string, List<KeyValuePair<string, object>>>();
			string file = Path.Combine(Resources.folder, "inspector.json");
			if (!File.Exists(file)) return;
			try
			{
				Dictionary<string, object> root = Facebook.MiniJSON.Json.Deserialize(File.ReadAllText(file)) as Dictionary<string, object>;
				object section;
				if (root.TryGetValue("scenes", out section) && section is Dictionary<string, object> scenes)
					foreach (KeyValuePair<string, object> kv in scenes)
					{
						if (kv.Value is Dictionary<string, object> parts)
						{
							_scene_parts[kv.Key] = parts;
							_scenes[kv.Key] = new List<string>();
							foreach (string key in parts.Keys)
								if (findType(key) != null) _scenes[kv.Key].Add(key);
						}
						else _scenes[kv.Key] = kv.Value is List<object> l ? l.ConvertAll(x => x as string) : new List<string> { kv.Value as string };
					}
				if (root.TryGetValue("fields", out section) && section is Dictionary<string, object> fields)
					foreach (KeyValuePair<string, object> kv in fields)
					{
						int dot = kv.Key.LastIndexOf('.');
						if (dot <= 0) continue;
						string cls = kv.Key.Substring(0, dot);
						List<KeyValuePair<string, object>> list;
						if (!_fields.TryGetValue(cls, out list)) _fields[cls] = list = new List<KeyValuePair<string, object>>();
						list.Add(new KeyValuePair<string, object>(kv.Key.Substring(dot + 1), kv.Value));
					}
			}
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
