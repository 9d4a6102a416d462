// Stand-in for NGUI's tweens: a one-shot tween that advances by Time.deltaTime each Update, applies its
// value, and runs onFinished once when the duration has passed, then switches itself off.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float _factor;
	bool _finished;

	protected void Update()
	{
		if (_finished)
			return;
		_factor = duration > 0f ? _factor + Time.deltaTime / duration : 1f;
		if (_factor < 1f)
		{
			OnUpdate(_factor, false);
			return;
		}
		_factor = 1f;
		_finished = true;
		OnUpdate(1f, true);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

// Fades the UIRect on the same object from `from` to `to`.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect _rect;
	bool _looked_up;

	UIRect rect
	{
		get
		{
			if (!_looked_up)
			{
				_rect = GetComponent<UIRect>();
				_looked_up = true;
			}
			return _rect;
		}
	}

	public float value
	{
		get { return rect != null ? rect.alpha : 1f; }
		set { if (rect != null) rect.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}
}
