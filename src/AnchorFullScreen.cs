/*
 * Stretches the object's UIRect over the NGUI root. Left and bottom sit at relative 0 and right
 * and top at relative 1, all with zero offset, and the anchors are computed once on start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnchorFullScreen : MonoBehaviour {
	public void AttachToRoot () {
		GameObject root = NGUITools.GetRoot(this.gameObject);
		this.AttachTo(root);
	}
	
	public void AttachTo(GameObject root) {
		Transform rootTransform = root.GetComponent<Transform>();
		
		UIRect rect = GetComponent<UIRect>();
		rect.updateAnchors = UIRect.AnchorUpdate.OnStart;
		rect.rightAnchor.Set(rootTransform, 1, 0);
		rect.leftAnchor.Set(rootTransform, 0, 0);
		rect.bottomAnchor.Set(rootTransform, 0, 0);
		rect.topAnchor.Set(rootTransform, 1, 0);
		rect.ResetAnchors();
	}
}
