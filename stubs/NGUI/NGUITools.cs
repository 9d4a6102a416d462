// Stand-in for NGUI's helper classes NGUITools and NGUIMath: child creation, component lookup and
// destruction over the engine stand-in's objects; sound calls play nothing.
using UnityEngine;

public static class NGUITools
{
	// Read by NGUI's own sound calls; remembered only.
	public static bool isSoundOn { get; set; } = true;

	// A copy of prefab (awake at once, as in Unity) placed under parent at the parent's origin.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		return comp;
	}

	public static void Destroy(Object obj)
	{
		if (obj != null)
			Object.Destroy(obj);
	}

	public static void DestroyChildren(this Transform t)
	{
		for (int i = t.childCount - 1; i >= 0; i--)
			Object.Destroy(t.GetChild(i).gameObject);
	}

	// The topmost object above go (the scene or pop-up root).
	public static GameObject GetRoot(GameObject go)
	{
		if (go == null)
			return null;
		Transform t = go.transform;
		while (t.parent != null)
			t = t.parent;
		return t.gameObject;
	}

	public static AudioSource PlaySound(AudioClip clip)
	{
		return null;
	}

	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		return null;
	}
}

public static class NGUIMath
{
	// Shifts the rect by (x, y) in its parent's space.
	public static void MoveRect(UIRect rect, float x, float y)
	{
		if (rect == null)
			return;
		Transform t = rect.transform;
		t.localPosition = t.localPosition + new Vector3(x, y, 0f);
	}
}
