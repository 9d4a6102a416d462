/*
 * On start, resets its transform to the world origin and unit scale.
 */
using UnityEngine;

namespace Isometry {
	public class ObjectsGroup : MonoBehaviour {

		public bool bakeNode;

		void Start()
		{
			Transform t = transform;
			t.position = Vector3.zero;
			t.localScale = Vector3.one;
		}
	}
}
