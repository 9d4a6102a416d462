/*
 * Runs hero actions one after another; the first one that fails ends the list with false.
 */
using System.Collections.Generic;

/// <summary>
/// Chains child actions by callback: each child's success starts the next, and passing the last
/// finishes with true. Only the child at _current gets cancel and per-frame update, so a chain of
/// two starts the second only after the first reports success.
/// </summary>
public class HeroActions : HeroAction {
	private List<HeroAction> _actions;
	private int _current;

	public HeroActions(List<HeroAction> actions) {
		_actions = actions;
	}

	protected override void onStart() {
		// Starts at -1 so the increment in startNext lands on index 0. An empty list finishes with
		// true at once.
		_current = -1;
		startNext();
	}

	private void startNext() {
		_current++;
		if (_current >= _actions.Count) {
			finish(true);
			return;
		}
		int index = _current;
		_actions[index].start(hero, delegate(bool success) {
			// Drops late reports from a child that is no longer current, or that arrive after this
			// chain was cancelled, so one child can't advance the chain twice.
			if (!isRunning || index != _current) {
				return;
			}
			if (success) {
				startNext();
			} else {
				finish(false);
			}
		});
	}

	protected override void onCancel() {
		if (_current >= 0 && _current < _actions.Count) {
			_actions[_current].cancel();
		}
	}

	public override void update(float delta_time) {
		if (_current >= 0 && _current < _actions.Count) {
			_actions[_current].update(delta_time);
		}
	}
}
