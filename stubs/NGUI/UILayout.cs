// Stand-in for NGUI's layout containers (grid, table, scroll view): nothing is moved; a grid's
// Reposition only tells its listener that the layout changed.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public OnReposition onReposition;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		if (onReposition != null)
			onReposition();
	}
}

public class UITable : MonoBehaviour
{
	public void Reposition() { }
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }

	// Scrolls so the target is in view (a project addition to NGUI); there is no view here.
	public void centerOn(Transform target) { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICamera : MonoBehaviour
{
	// Where and on what the last touch landed; no touch ever lands headless.
	public static Vector3 lastWorldPosition;
	public static GameObject lastHitObject;
}
