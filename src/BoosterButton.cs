/*
 * Button for one booster that shows its icon and either a count or an infinity sign, optionally
 * with a check mark in place of the count. It raises signalOnClick with its booster. createDynamic
 * attaches BoosterButtonAutoupdate so the count follows BoosterManager, while createStatic fixes
 * the count.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoosterButton : MonoBehaviour {
	[SerializeField]
	UI2DSprite backgroundSprite;
	[SerializeField]
	UI2DSprite iconSprite;
	[SerializeField]
	UILabel quantityLabel;
	[SerializeField]
	List<Sprite> boosterIcons;
	[SerializeField]
	Transform checkPlace;
	[SerializeField]
	Transform simpleCounterPlace;
	[SerializeField]
	Transform quantityPlace;
	[SerializeField]
	GGButton button;

	Booster _booster;
	int _quantity;
	bool _enabled = true;
	bool _disable_on_zero;
	bool _is_unlimited;
	bool _is_checked;

	UIButton _backgroundButton;
	UIButton backgroundButton {
		get {
			if (_backgroundButton == null) {
				_backgroundButton = backgroundSprite.GetComponent<UIButton>();
			}
			return _backgroundButton;
		}
	}

	public bool isUnlimited {
		get { return _is_unlimited; }
	}

	/// <summary>
	/// The flag is set first, so every later quantity write is ignored and the label keeps showing
	/// infinity.
	/// </summary>
	public void makeUnlimited() {
		_is_unlimited = true;
		isEnabled = true;
		quantityLabel.text = "∞";
	}

	public Sprite getIcon() {
		// boosterIcons must hold one sprite per Booster value, in enum order, indexed by the
		// value's integer.
		return boosterIcons[(int)_booster];
	}

	public Booster booster {
		get { return _booster; }
		set {
			_booster = value;
			iconSprite.sprite2D = getIcon();
		}
	}

	public void setCheckboxChecked(bool is_checked) {
		// If any of the three places is missing, the call does nothing and _is_checked stays
		// unchanged.
		if (checkPlace == null || simpleCounterPlace == null || quantityPlace == null) {
			return;
		}
		_is_checked = is_checked;
		if (is_checked == false) {
			checkPlace.gameObject.SetActive(false);
			simpleCounterPlace.gameObject.SetActive(true);
			quantityPlace.gameObject.SetActive(true);
		} else {
			checkPlace.gameObject.SetActive(true);
			simpleCounterPlace.gameObject.SetActive(false);
			quantityPlace.gameObject.SetActive(false);
		}
	}

	public bool disableOnZero {
		get { return _disable_on_zero; }
		set {
			_disable_on_zero = value;
			// Reassigning the current count reruns the setter, so turning the flag on while the
			// count is zero disables the button at once.
			quantity = quantity;
		}
	}

	public int quantity {
		get {
			return _quantity;
		}
		set {
			if (_is_unlimited) {
				return;
			}
			_quantity = value;
			quantityLabel.text = _quantity.ToString();
			if (_disable_on_zero) {
				if (_quantity == 0) {
					isEnabled = false;
				}
			}
		}
	}

	public bool isEnabled {
		get { return _enabled; }
		set {
			_enabled = value;
			if (button != null) {
				button.isEnabled = _enabled;
			}
		}
	}

	[System.NonSerialized]
	public SignalBooster signalOnClick = new SignalBooster();

	void onClick() {
		signalOnClick.Invoke(booster);
	}

	void Start() {
		if (button != null) {
			button.signalOnClick.AddListener(onClick);
		}
		// Hides the check unless setCheckboxChecked(true) ran before Start.
		if (!_is_checked && checkPlace != null) {
			checkPlace.gameObject.SetActive(false);
		}
	}
	
	public static BoosterButton createDynamic(ChildPrefab prefab, Booster booster) {
		BoosterButton button = prefab.create<BoosterButton>();
		button.booster = booster;
		// Adding the component to an active object runs its OnEnable at once, and that reads
		// button.booster, so booster must be set first.
		button.gameObject.AddComponent<BoosterButtonAutoupdate>();
		return button;
	}
	
	public static BoosterButton createStatic(ChildPrefab prefab, Booster booster, int quantity = 1) {
		BoosterButton button = prefab.create<BoosterButton>();
		button.booster = booster;
		button.quantity = quantity;
		return button;
	}
}
