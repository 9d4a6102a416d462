// Stand-in for NGUI's controls (button, toggle, input, progress bar): their states are stored values.
// Taps never come from a touch screen here: the host sends them.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Sprite normalSprite2D;
	public Sprite hoverSprite2D;
	public Sprite pressedSprite2D;
	public Sprite disabledSprite2D;
	public bool isEnabled = true;
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UIInput : MonoBehaviour
{
	[SerializeField] string _value = "";

	public string value
	{
		get { return _value; }
		set { _value = value ?? ""; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float _value = 1f;

	// Kept within 0..1.
	public float value
	{
		get { return _value; }
		set { _value = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
