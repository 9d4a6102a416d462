// Stand-in for NGUI's UIRect: the anchors and alpha are stored values; nothing is laid out or drawn.
// Not abstract (unlike NGUI), so a blank placeholder can answer GetComponent<UIRect>().
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart,
	}

	// One edge's anchor: a target, a position relative to it (0..1) and an offset in pixels.
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = (int)System.Math.Floor(absolute + 0.5f);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			Set(relative, absolute);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	[SerializeField] float _alpha = 1f;

	public virtual float alpha
	{
		get { return _alpha; }
		set { _alpha = value; }
	}

	// Nothing is laid out headless, so anchors are only recorded.
	public virtual void ResetAnchors() { }

	public virtual void UpdateAnchors() { }

	protected virtual void Start()
	{
		OnStart();
	}

	protected virtual void OnStart() { }
}
