/*
 * The base of the world's walking heroes (the zookeeper and the animals). A hero walks through its
 * walk controller, plays animations by triggers on the controller's animator, and runs at most
 * one HeroAction at a time: a new one cancels the old. Subclasses say which clicks and idle
 * actions they react to. The Action numbers are stored in task data, so the order is fixed.
 */
using UnityEngine;
using System.Collections.Generic;
using Isometry;

public abstract class Hero3D : MonoBehaviour {
	public enum Action {
		None = 0,
		AnimalVoice = 1,
		Relax1 = 2,
		Relax2 = 3,
		AnimalPlay = 4,
		Sit_Gaming = 5,
		Selfie = 6,
		Dance = 7,
		Sit_Relax = 8,
		Welcome = 9,
		StartSweep = 10,
		Reading = 11,
		StartWatering = 12
	}

	public HeroWalkController walkContorller = new HeroWalkController();

	private HeroAction _action;

	/// <summary>
	/// Must always call back, at once or when the animation has started.
	/// </summary>
	public abstract void performAction(Action action, CallbackVoid callback);

	public virtual void resetActions() {
	}

	/// <summary>
	/// Called once the hero stands in a freshly drawn world.
	/// </summary>
	public virtual void onAppear() {
	}

	public virtual void onWorldObjectClick(IsoTransform obj, ClickActionCategory action, CallbackSuccess callback) {
		if (callback != null) {
			callback(false);
		}
	}

	public virtual void onSelfAction(ClickActionCategory action, CallbackSuccess callback) {
		if (callback != null) {
			callback(false);
		}
	}

	public virtual bool canReactToAction(ClickActionCategory action) {
		return false;
	}

	public virtual List<ClickActionCategory> getSelfPerformingActions() {
		return new List<ClickActionCategory>();
	}

	public bool isBusy() {
		return _action != null || walkContorller.isWalking;
	}

	/// <summary>
	/// hash is an Animator.StringToHash of the state's full path, e.g. "Base.idle-walking".
	/// </summary>
	public bool isStateActive(int hash) {
		Animator animator = walkContorller.animator;
		return animator != null && animator.GetCurrentAnimatorStateInfo(0).fullPathHash == hash;
	}

	/// <summary>
	/// Fires the trigger and calls back at once: the action has started.
	/// </summary>
	public void startActionByTrigger(int trigger, CallbackVoid callback) {
		walkContorller.animator.SetTrigger(trigger);
		if (callback != null) {
			callback();
		}
	}

	public void runHeroAction(HeroAction action) {
		runHeroActionBoolCallback(action, null);
	}

	public void runHeroActionBoolCallback(HeroAction action, CallbackSuccess callback) {
		stopHeroAction();
		_action = action;
		action.start(this, delegate(bool success) {
			if (_action == action) {
				_action = null;
			}
			if (callback != null) {
				callback(success);
			}
		});
	}

	/// <summary>
	/// Cancels the running action and walk, and puts the hero back to idle. The cancelled
	/// action's callback is not called.
	/// </summary>
	public void stopHeroAction() {
		if (_action != null) {
			HeroAction action = _action;
			_action = null;
			action.cancel();
		}
		walkContorller.stop();
		resetActions();
	}

	void Update() {
		walkContorller.update(Time.deltaTime);
		if (_action != null) {
			_action.update(Time.deltaTime);
		}
	}
}
