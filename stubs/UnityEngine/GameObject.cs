// Stand-in for UnityEngine's GameObject: a named node holding its Transform and components, kept in the
// EngineLoop registry. AddComponent runs Awake and OnEnable at once when the object is active; SetActive
// cascades OnEnable/OnDisable (and stops coroutines) through the children. A placeholder (made by the
// inspector filler, InspectorFiller.cs) answers GetComponent<T> of a missing concrete T with a new, filled T.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		readonly Transform _transform;

		// Set on blank objects made for unset inspector fields; their clones are placeholders too.
		internal bool isPlaceholder;

		// Set on a prefab made from inspector.json (a class name): kept inactive, its clones are active.
		internal bool isAsset;

		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_transform._awoken = true;
			_components.Add(_transform);
			EngineLoop.objects.Add(this);
		}

		public Transform transform { get { return _transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
					if (!t._gameObject._activeSelf) return false;
				return !_destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value || _destroyed) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			EngineLoop.activeChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) { return addComponent(type, null); }

		// beforeAwake runs on the new component before its Awake (the inspector filler uses it).
		internal Component addComponent(Type type, Action<Component> beforeAwake)
		{
			if (type == typeof(Transform)) return _transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: can't add " + type.Name + " to " + name);
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type rt in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (rt != null && !rt.IsAbstract && findComponent(rt) == null) addComponent(rt, null);
			Component c = create(type);
			if (c == null) return null;
			if (beforeAwake != null)
			{
				try { beforeAwake(c); }
				catch (Exception e) { Debug.LogException(e, c); }
			}
			if (activeInHierarchy)
			{
				c.doAwake();
				if (activeInHierarchy) c.doEnable();
			}
			return c;
		}

		// A new component on this object; no message is sent.
		internal Component create(Type type)
		{
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (Exception e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			c._gameObject = this;
			c._msgs = Messages.of(type);
			_components.Add(c);
			EngineLoop.components.Add(c);
			return c;
		}

		internal Component findComponent(Type type)
		{
			foreach (Component c in _components)
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		// Null when absent, except on a placeholder, which grows a new blank component of a concrete type.
		public Component GetComponent(Type type)
		{
			Component c = findComponent(type);
			if (c == null && isPlaceholder && !_destroyed && !type.IsAbstract && !type.IsInterface
				&& typeof(Component).IsAssignableFrom(type))
				c = InspectorFiller.addFilled(this, type);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> res = new List<T>();
			foreach (Component c in _components)
				if (!c._destroyed && c is T t) res.Add(t);
			return res.ToArray();
		}

		// Depth-first over this object and its children; inactive ones only with includeInactive.
		// On a placeholder with nothing found, a new T is added to the placeholder itself.
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			if (all.Length > 0) return all[0];
			return isPlaceholder ? GetComponent<T>() : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> res = new List<T>();
			collect(this, includeInactive, res);
			return res.ToArray();
		}

		static void collect<T>(GameObject go, bool includeInactive, List<T> res)
		{
			if (go._destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			foreach (Component c in go._components)
				if (!c._destroyed && c is T t) res.Add(t);
			foreach (Transform child in go._transform._children.ToArray())
				collect(child._gameObject, includeInactive, res);
		}
	}
}
