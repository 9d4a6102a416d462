/*
 * Plays one of the hero's actions. With a time, the action lasts that many seconds from its start
 * and then the hero returns to idle; without one it ends as soon as the action has started. A
 * random dialog may pop up over the hero some seconds into the action.
 */
using UnityEngine;
using System.Collections.Generic;
using Isometry;

public class HeroAction_RunAction : HeroAction {
	private Hero3D.Action _action;
	private float _time;
	private string _dialogId;
	private float _dialogChance;
	private float _dialogDelay;

	private bool _started;
	private bool _dialogChecked;
	private float _elapsed;

	public HeroAction_RunAction(Hero3D.Action action) {
		_action = action;
	}

	public static HeroAction_RunAction createWithTime(Hero3D.Action action, float time) {
		HeroAction_RunAction result = new HeroAction_RunAction(action);
		result._time = time;
		return result;
	}

	/// <summary>
	/// chance is 0..1; delay is seconds after the action starts.
	/// </summary>
	public static HeroAction_RunAction createWithTimeAndRandomDialog(Hero3D.Action action, float time,
		string dialog_id, float chance, float delay) {
		HeroAction_RunAction result = createWithTime(action, time);
		result._dialogId = dialog_id;
		result._dialogChance = chance;
		result._dialogDelay = delay;
		return result;
	}

	/// <summary>
	/// Walks next to the object, turns as asked, then plays the action for the time.
	/// </summary>
	public static HeroAction approachAndInteract(IsoTransform target, WalkTargetAction target_action,
		Hero3D.Action action, float time) {
		List<HeroAction> list = new List<HeroAction> {
			new HeroAction_MoveTo(target, target_action, true),
			createWithTime(action, time)
		};
		return new HeroActions(list);
	}

	protected override void onStart() {
		_started = false;
		_dialogChecked = _dialogId == null;
		_elapsed = 0;
		hero.performAction(_action, delegate() {
			_started = true;
			if (_time <= 0) {
				finish(true);
			}
		});
	}

	public override void update(float delta_time) {
		if (!isRunning || !_started) {
			return;
		}
		_elapsed += delta_time;
		if (!_dialogChecked && _elapsed >= _dialogDelay) {
			_dialogChecked = true;
			if (Random.value < _dialogChance) {
				HeroAction_DialogBatch.show(hero, _dialogId, delegate(bool success) {});
			}
		}
		if (_elapsed >= _time) {
			hero.resetActions();
			finish(true);
		}
	}
}
