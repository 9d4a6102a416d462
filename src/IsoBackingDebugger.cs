/*
 * On start, looks up every IsoTransform in the scene, then finalizes the assigned IsoBacking's
 * mesh.
 */
using UnityEngine;
using Isometry;

public class IsoBackingDebugger : MonoBehaviour {

    public IsoBacking backing;

	void Start () {
		var objects = GameObject.FindObjectsOfType<IsoTransform>();
        foreach (var o in objects)
        {
        }
        backing.finishBaking();
    }
}
