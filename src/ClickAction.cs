/*
 * Makes a drawn world object answer taps. It takes over its IsoTransform's click signal and, on a
 * tap, squashes the object (when defaultAnimationAction is set), plays the click sound and the
 * particle effect named in MapConfig, and hands the object's category to clickHandler (the heroes
 * controller), which may send a hero over.
 */
using UnityEngine;
using Isometry;

public class ClickAction : MonoBehaviour {
	public delegate void CustomActionHandler(IsoTransform tr, ClickActionCategory category);

	/// <summary>
	/// The tag SerObject.stopAnimations stops, so a state change ends the squash.
	/// </summary>
	private const int DefaultActionTag = 90600;
	private const float ParticleLifeTime = 3.0f;

	public bool defaultAnimationAction = false;
	public ClickActionCategory customAnimationAction = ClickActionCategory.None;
	public PrefabDictionaryPicker clickSound = new PrefabDictionaryPicker();
	public PrefabDictionaryPicker clickParticleSystem = new PrefabDictionaryPicker();
	[System.NonSerialized]
	public CustomActionHandler clickHandler;
	[System.NonSerialized]
	public SerObject myObj;

	private IsoTransform _isoTr;

	void Awake() {
		_isoTr = GetComponent<IsoTransform>();
		if (_isoTr != null) {
			_isoTr.signalOnClick = onClick;
		}
	}

	private void onClick() {
		if (defaultAnimationAction) {
			playSquash();
		}
		if (!string.IsNullOrEmpty(clickSound.ID)) {
			SoundManager.playEffect(MapConfig.Instance.clickSounds.getValue(clickSound.ID));
		}
		if (!string.IsNullOrEmpty(clickParticleSystem.ID)) {
			showParticles(MapConfig.Instance.particleSystems.getValue(clickParticleSystem.ID));
		}
		if (clickHandler != null && customAnimationAction != ClickActionCategory.None) {
			clickHandler(_isoTr, customAnimationAction);
		}
	}

	private void playSquash() {
		if (myObj != null) {
			myObj.stopAnimations(true);
		}
		UTweenAction squash = UTweenAction.ScaleTo(0.1f, new Vector2(1.1f, 0.9f))
			.then(UTweenAction.ScaleTo(0.1f, new Vector2(0.95f, 1.05f)))
			.then(UTweenAction.ScaleTo(0.1f, Vector2.one));
		IsoSorting.Instance.tween.runAction(_isoTr.tweenNode, squash, DefaultActionTag);
	}

	private void showParticles(GameObject prefab) {
		if (prefab == null) {
			return;
		}
		GameObject effect = NGUITools.AddChild(gameObject, prefab);
		EachSecond.waitSeconds(ParticleLifeTime, delegate() {
			if (effect != null) {
				Destroy(effect);
			}
		});
	}
}
