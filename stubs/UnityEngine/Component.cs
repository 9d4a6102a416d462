// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: a component sits on one GameObject and
// forwards lookups to it. Engine messages (Awake, OnEnable, Start, Update, ...) are found by reflection
// (Messages.cs) and called by the GameObject and EngineLoop; MonoBehaviour runs coroutines (Coroutines.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;
		internal Messages _msgs;
		internal bool _awoken, _started, _enabledState;

		public GameObject gameObject { get { return _gameObject; } }

		public Transform transform { get { return _gameObject != null ? _gameObject.transform : null; } }

		public override string name
		{
			get { return _gameObject != null ? _gameObject.name : base.name; }
			set { if (_gameObject != null) _gameObject.name = value; else base.name = value; }
		}

		internal virtual bool enabledFlag { get { return true; } }

		internal void doAwake()
		{
			if (_awoken || _destroyed) return;
			_awoken = true;
			if (_msgs != null && _msgs.awake != null) EngineLoop.invoke(this, _msgs.awake);
		}

		internal void doEnable()
		{
			if (_enabledState || !_awoken || _destroyed || !enabledFlag) return;
			_enabledState = true;
			if (_msgs != null && _msgs.onEnable != null) EngineLoop.invoke(this, _msgs.onEnable);
		}

		internal void doDisable()
		{
			if (!_enabledState) return;
			_enabledState = false;
			if (_msgs != null && _msgs.onDisable != null) EngineLoop.invoke(this, _msgs.onDisable);
		}

		public Component GetComponent(Type type) { return _gameObject != null ? _gameObject.GetComponent(type) : null; }

		public T GetComponent<T>() { return _gameObject != null ? _gameObject.GetComponent<T>() : default(T); }

		public T[] GetComponents<T>() { return _gameObject != null ? _gameObject.GetComponents<T>() : new T[0]; }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return _gameObject != null ? _gameObject.GetComponentInChildren<T>(includeInactive) : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return _gameObject != null ? _gameObject.GetComponentsInChildren<T>(includeInactive) : new T[0];
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		internal override bool enabledFlag { get { return _enabled; } }

		// Switching runs OnEnable/OnDisable when the object is active; coroutines keep running, as in Unity.
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (_gameObject == null || _destroyed || !_gameObject.activeInHierarchy) return;
				if (value) doEnable();
				else doDisable();
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

		// Runs now up to the first yield; continues in the frame loop. Refused (null) on an inactive object.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (_gameObject == null || _destroyed || !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!", this);
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			_coroutines.Add(co);
			EngineLoop.coroutines.Add(co);
			co.step();
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) routine.stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in _coroutines.ToArray())
				if (co.routine == routine) co.stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in _coroutines.ToArray()) co.stop();
		}
	}
}
