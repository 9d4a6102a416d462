// Stand-in for UnityEngine's Animator, AnimatorStateInfo and StateMachineBehaviour: no animation runs. The Animator
// remembers the state last played (GetCurrentAnimatorStateInfo reports its hash as both the full-path and the
// short-name hash: there are no layers) and the parameters set; state-machine behaviours are made on request and
// never receive callbacks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; set; }
		public int shortNameHash { get; set; }

	}

	public class ScriptableObject : Object
	{
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		int _state;
		readonly Dictionary<int, object> _params = new Dictionary<int, object>();
		readonly List<StateMachineBehaviour> _behaviours = new List<StateMachineBehaviour>();

		public float speed { get; set; } = 1f;

		public void Play(string stateName) { Play(StringToHash(stateName)); }
		public void Play(int stateNameHash) { _state = stateNameHash; }

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { _params[id] = true; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { _params[id] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { fullPathHash = _state, shortNameHash = _state };
		}

		// The first behaviour of type T, made (and kept) when there is none.
		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (StateMachineBehaviour b in _behaviours)
				if (b is T) return (T)b;
			T made = Activator.CreateInstance<T>();
			_behaviours.Add(made);
			return made;
		}

		// CRC-32 of the UTF-8 bytes, as a signed int: the same name always gives the same id.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte c in System.Text.Encoding.UTF8.GetBytes(name ?? "")) {
				crc ^= c;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return unchecked((int)~crc);
		}
	}
}
