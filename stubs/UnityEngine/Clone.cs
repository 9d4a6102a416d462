// Part of the UnityEngine stand-in: Object.Instantiate. A GameObject is cloned with its components and children;
// serialized fields (as InspectorFiller.serializedFields) are copied, lists/arrays and [Serializable] classes as
// new copies, and references to the source's own objects/components re-pointed to the clone's copies (others are
// shared). Runtime listeners of UnityEvents are not copied. The clone, named "<name>(Clone)", gets Awake/OnEnable
// once complete (if active). A clone of a placeholder is a placeholder. Other assets are copied field by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Clone
	{
		internal static Object instantiate(Object original, Transform parent)
		{
			if (!Object.alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component c) src = c.gameObject;
			if (src == null)
			{
				Object copy = original.copy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = cloneTree(src, map, sources);
			root.name = src.name + "(Clone)";
			foreach (Component s in sources) copyComponent(s, (Component)map[s], map);
			if (parent != null) root.transform.SetParent(parent, false);
			root._activeSelf = src._activeSelf || src.isAsset;
			EngineLoop.activeChanged(root, false);
			return (Object)map[original];
		}

		// The copy is built inactive at its root, so no message runs before every field is in place.
		static GameObject cloneTree(GameObject src, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name);
			go._activeSelf = false;
			go.isPlaceholder = src.isPlaceholder;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[src] = go;
			map[st] = t;
			foreach (Component c in src._components.ToArray())
			{
				if (c._destroyed || c is Transform) continue;
				Component copy = go.create(c.GetType());
				if (copy == null) continue;
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in st._children.ToArray())
			{
				if (child._gameObject._destroyed) continue;
				GameObject cc = cloneTree(child._gameObject, map, sources);
				cc.transform.SetParent(t, false);
				cc._activeSelf = child._gameObject._activeSelf;
			}
			return go;
		}

		static void copyComponent(Component src, Component dst, Dictionary<object, object> map)
		{
			copyFields(src, dst, map);
			if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
		}

		static void copyFields(object src, object dst, Dictionary<object, object> map)
		{
			try
			{
				if (src is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
				foreach (FieldInfo f in InspectorFiller.serializedFields(src.GetType()))
					f.SetValue(dst, copyValue(f.GetValue(src), map));
				if (dst is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
			}
			catch (Exception e) { Debug.LogException(e); }
		}

		static object copyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(copyValue(a.GetValue(i), map), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) l.Add(copyValue(x, map));
				return l;
			}
			if (!InspectorFiller.isPlainSerializable(t)) return v;
			if (map.TryGetValue(v, out mapped)) return mapped;
			object copy = Activator.CreateInstance(t, true);
			map[v] = copy;
			copyFields(v, copy, map);
			return copy;
		}
	}
}
