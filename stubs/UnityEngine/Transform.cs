// Stand-in for UnityEngine's Transform: the parent/children tree with plainly stored local values. World
// position is kept simple: parent position + local position scaled by the parent's lossy scale (rotation is
// not applied to positions). Re-parenting runs the OnEnable/OnDisable cascade when activity changes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		Vector3 _local_position = Vector3.zero;
		Quaternion _local_rotation = Quaternion.identity;
		Vector3 _local_scale = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, _parent)) return;
			for (Transform t = p; t != null; t = t._parent)
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("SetParent: " + name + " can't become a child of itself");
					return;
				}
			Vector3 wp = position, ws = lossyScale;
			bool was = _gameObject.activeInHierarchy;
			if (_parent != null) _parent._children.Remove(this);
			_parent = p;
			if (p != null) p._children.Add(this);
			// Unlike Unity, which with worldPositionStays also keeps the world rotation, only
			// world position and scale are restored here. The local rotation is left as it was, so
			// the world rotation changes with the new parent's.
			if (worldPositionStays)
			{
				position = wp;
				_local_scale = p == null ? ws : div(ws, p.lossyScale);
			}
			EngineLoop.activeChanged(_gameObject, was);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null) t = t._parent;
				return t;
			}
		}

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index) { return _children[index]; }

		// A direct child by name, or a path of names separated by '/'.
		public Transform Find(string n)
		{
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur._children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		public Vector3 localPosition
		{
			get { return _local_position; }
			set { _local_position = value; }
		}

		public Vector3 position
		{
			get { return _parent == null ? _local_position : _parent.TransformPoint(_local_position); }
			set { _local_position = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Vector3 localScale
		{
			get { return _local_scale; }
			set { _local_scale = value; }
		}

		public Vector3 lossyScale { get { return _parent == null ? _local_scale : mul(_parent.lossyScale, _local_scale); } }

		public Quaternion localRotation
		{
			get { return _local_rotation; }
			set { _local_rotation = value; }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _local_rotation : _parent.rotation * _local_rotation; }
			set { _local_rotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + mul(p, lossyScale); }

		public Vector3 InverseTransformPoint(Vector3 p) { return div(p - position, lossyScale); }

		/// <summary>
		/// Unlike Unity, rotation is not undone here either. The vector is only divided by the
		/// lossy scale, and a zero scale component gives 0.
		/// </summary>
		public Vector3 InverseTransformVector(Vector3 v) { return div(v, lossyScale); }

		static Vector3 mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static float div(float a, float b) { return b == 0f ? 0f : a / b; }

		static Vector3 div(Vector3 a, Vector3 b) { return new Vector3(div(a.x, b.x), div(a.y, b.y), div(a.z, b.z)); }
	}
}
