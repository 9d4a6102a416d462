/*
 * Shows a dialog from the "dialogs" data in a floating bubble over the hero and finishes when the
 * bubble has gone. It fails when the dialog is unknown, no task viewer is on screen, or another
 * bubble is showing.
 */
using UnityEngine;

public class HeroAction_DialogBatch : HeroAction {
	private string _dialogId;

	public HeroAction_DialogBatch(string dialog_id) {
		_dialogId = dialog_id;
	}

	protected override void onStart() {
		show(hero, _dialogId, finish);
	}

	public static void show(Hero3D hero, string dialog_id, CallbackSuccess callback) {
		SerAllDialogs dialogs = WorldHolder.Instance.dialogs;
		SerDialog dialog = dialogs != null ? dialogs.getDialog(dialog_id) : null;
		TasksActionViewer viewer = TasksActionViewer.Instance;
		if (dialog == null || viewer == null) {
			Debug.LogWarning("Hero dialog can't be shown " + dialog_id);
			callback(false);
			return;
		}
		viewer.floatingDialogViewer.startDialog(dialog, hero.walkContorller.isoTr, callback);
	}
}
