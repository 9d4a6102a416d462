/*
 * Shows a dialog before a level and calls the callback when the dialog is skipped or finished. If
 * showOnce is set, a dialog already marked for that level is skipped.
 */
using UnityEngine;

public class DialogRunner {
    public Dialog dialog_info;
    public int next_level;

    public ChooseLevelScene scene;

    public CallbackVoid callback;

    /// <summary>
    /// Clearing callback after invoking it makes later calls do nothing.
    /// </summary>
    void finishDialog() {
        if (callback != null) {
            callback.Invoke();
            callback = null;
            scene = null;
        }
    }

    bool isDialogShown(int level_id, Dialog dialog_info) {
       // The key joins the level id and dialogId with no separator, e.g. level 9 with id "a" gives
       // "dialog_lv_9a".
       return KeyValue.readInt("dialog_lv_" + level_id + dialog_info.dialogId, 0) > 0;
    }

    void markDialogAsShown(int level_id, Dialog dialog_info) {
        KeyValue.writeInt("dialog_lv_" + level_id + dialog_info.dialogId, 1);
    }

    public void runDialog() {
        if (dialog_info.showOnce && isDialogShown(next_level, dialog_info)) {
            finishDialog();
            return;
        }

        DialogOverlay overlay = DialogOverlay.create(scene, dialog_info);
        overlay.signalOnFinish.AddListener(() => {
            finishDialog();
        });

        // The dialog is marked as shown as soon as the overlay is created, not when it finishes.
        markDialogAsShown(next_level, dialog_info);
    }
}
