// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners only. Invoke
// calls the listeners in the order they were added, over a snapshot taken when it starts; listeners whose
// target is a destroyed UnityEngine.Object are skipped; exceptions propagate to the caller. RemoveListener
// drops every entry equal to the given delegate (same target and method).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<Delegate> _calls = new List<Delegate>();

		protected void addCall(Delegate call)
		{
			if (call != null) _calls.Add(call);
		}

		protected void removeCall(Delegate call)
		{
			if (call != null) _calls.RemoveAll(d => d.Equals(call));
		}


		// The listeners to call now: a snapshot, without those bound to destroyed objects.
		protected List<Delegate> callsNow()
		{
			List<Delegate> res = new List<Delegate>(_calls.Count);
			foreach (Delegate d in _calls)
			{
				Object target = d.Target as Object;
				if (ReferenceEquals(target, null) || Object.alive(target)) res.Add(d);
			}
			return res;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { addCall(call); }

		public void RemoveListener(UnityAction call) { removeCall(call); }

		public void Invoke()
		{
			foreach (Delegate d in callsNow()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { addCall(call); }

		public void RemoveListener(UnityAction<T0> call) { removeCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in callsNow()) ((UnityAction<T0>)d)(arg0);
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { addCall(call); }

		public void RemoveListener(UnityAction<T0, T1> call) { removeCall(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate d in callsNow()) ((UnityAction<T0, T1>)d)(arg0, arg1);
		}
	}
}
