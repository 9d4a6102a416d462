// The Unity player's frame loop, for the UnityEngine stand-in (not a Unity type). One RunFrame:
//   1. scenes asked for before this frame are built (SceneManager.cs), async operations from earlier frames finish;
//   2. Start for every active, enabled component not yet started (also ones added during this pass);
//   3. Update; 4. coroutine steps; 5. LateUpdate;
//   6. the destroy queue (OnDisable, then OnDestroy, children too); 7. Time advances by frameStep (1/30 s).
// An exception in any callback or coroutine step is logged with Debug.LogException and the loop goes on.
// Reset() destroys everything and clears the stand-in's static state (for tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float frameStep = 1f / 30f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> _destroy_queue = new List<KeyValuePair<Object, double>>();
		internal static readonly List<KeyValuePair<string, AsyncOperation>> sceneQueue = new List<KeyValuePair<string, AsyncOperation>>();

		internal static double time;
		internal static int frameCount;

		// Every live GameObject, in creation order (roots and children; skip destroyed ones).
		public static IList<GameObject> allObjects { get { return objects.AsReadOnly(); } }

		public static void RunFrame()
		{
			frameCount++;
			if (sceneQueue.Count > 0)
			{
				KeyValuePair<string, AsyncOperation>[] scenes = sceneQueue.ToArray();
				sceneQueue.Clear();
				foreach (KeyValuePair<string, AsyncOperation> s in scenes)
				{
					try { SceneManagement.SceneManager.build(s.Key); }
					catch (Exception e) { Debug.LogException(e); }
					s.Value._done = true;
				}
			}

			for (int i = 0; i < components.Count; i++)
			{
				Component c = components[i];
				if (c._started || !c._enabledState || c._destroyed) continue;
				c._started = true;
				if (c._msgs.start == null) continue;
				IEnumerator routine = invoke(c, c._msgs.start) as IEnumerator;
				if (routine != null && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			callAll(m => m.update);
			foreach (Coroutine co in coroutines.ToArray()) co.tick();
			coroutines.RemoveAll(co => co.done);
			callAll(m => m.lateUpdate);
			processDestroyQueue();
			components.RemoveAll(c => c._destroyed);
			objects.RemoveAll(g => g._destroyed);
			time += frameStep;
		}

		// Sends OnApplicationPause(paused) to every awake component on an active object.
		public static void SendApplicationPause(bool paused) { sendAll(m => m.onApplicationPause, paused); }

		public static void SendApplicationQuit() { sendAll(m => m.onApplicationQuit); }

		public static void Reset()
		{
			for (int pass = 0; pass < 4 && objects.Count > 0; pass++)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go._destroyed && go.transform._parent == null) destroyNow(go);
				objects.RemoveAll(g => g._destroyed);
			}
			foreach (GameObject go in objects) go._destroyed = true;
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			_destroy_queue.Clear();
			sceneQueue.Clear();
			time = 0;
			frameCount = 0;
			Debug.clear();
			InspectorFiller.reset();
		}

		static void callAll(Func<Messages, MethodInfo> pick)
		{
			int n = components.Count;
			for (int i = 0; i < n; i++)
			{
				Component c = components[i];
				if (!c._started || !c._enabledState || c._destroyed) continue;
				MethodInfo m = pick(c._msgs);
				if (m != null) invoke(c, m);
			}
		}

		static void sendAll(Func<Messages, MethodInfo> pick, params object[] args)
		{
			foreach (Component c in components.ToArray())
			{
				if (c._destroyed || !c._awoken || c._msgs == null || !c._gameObject.activeInHierarchy) continue;
				MethodInfo m = pick(c._msgs);
				if (m != null) invoke(c, m, args);
			}
		}

		internal static object invoke(Component c, MethodInfo m, params object[] args)
		{
			try { return m.Invoke(c, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); }
			catch (Exception e) { Debug.LogException(e, c); }
			return null;
		}


		// Activity of go in the hierarchy may have changed (SetActive, re-parenting): run the cascade.
		internal static void activeChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (!was && now) activate(go);
			else if (was && !now) deactivate(go);
		}

		static void activate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				c.doAwake();
				if (go.activeInHierarchy) c.doEnable();
			}
			foreach (Transform child in go.transform._children.ToArray())
				if (child._gameObject._activeSelf && go.activeInHierarchy) activate(child._gameObject);
		}

		static void deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				c.doDisable();
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			}
			foreach (Transform child in go.transform._children.ToArray())
				if (child._gameObject._activeSelf) deactivate(child._gameObject);
		}

		internal static void queueDestroy(Object obj, float delay)
		{
			_destroy_queue.Add(new KeyValuePair<Object, double>(obj, time + delay));
		}

		static void processDestroyQueue()
		{
			for (int pass = 0; pass < 8 && _destroy_queue.Count > 0; pass++)
			{
				List<KeyValuePair<Object, double>> due = _destroy_queue.FindAll(p => p.Value <= time + 1e-6);
				if (due.Count == 0) return;
				_destroy_queue.RemoveAll(p => p.Value <= time + 1e-6);
				foreach (KeyValuePair<Object, double> p in due) destroyNow(p.Key);
			}
		}

		internal static void destroyNow(Object obj)
		{
			if (!Object.alive(obj)) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) deactivate(go);
				destroyTree(go);
				Transform t = go.transform;
				if (t._parent != null) t._parent._children.Remove(t);
				t._parent = null;
			}
			else if (obj is Component c)
			{
				if (c is Transform)
				{
					Debug.LogError("Can't destroy a Transform; destroy its GameObject instead");
					return;
				}
				c.doDisable();
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				if (c._awoken && c._msgs != null && c._msgs.onDestroy != null) invoke(c, c._msgs.onDestroy);
				c._destroyed = true;
				if (c._gameObject != null) c._gameObject._components.Remove(c);
			}
			else obj._destroyed = true;
		}

		static void destroyTree(GameObject go)
		{
			if (go._destroyed) return;
			Component[] comps = go._components.ToArray();
			foreach (Component c in comps)
			{
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				if (c._awoken && !c._destroyed && c._msgs != null && c._msgs.onDestroy != null) invoke(c, c._msgs.onDestroy);
			}
			foreach (Transform child in go.transform._children.ToArray()) destroyTree(child._gameObject);
			foreach (Component c in comps) c._destroyed = true;
			go._destroyed = true;
		}
	}
}
