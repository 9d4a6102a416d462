/*
 * Animates the player's photo back from the previously reached level on the level-select map, then
 * continues the mini-route chain. It acts only in a ChooseLevelScene, and only when the level
 * manager allows a check-in, the photo exists and the map has a piece for the previous level.
 * Every other path calls the callback at once. While the tween runs, the parallax is disabled and
 * GUI input is blocked, and the wrapped callback re-enables the parallax before continuing.
 */
#define LOG_OFF
using UnityEngine;

public class CheckIn
{
    public static void miniRoute(GameScene generic_scene, MiniRouteParams args, CallbackVoid fn_callback)
    {
        ChooseLevelScene scene = generic_scene as ChooseLevelScene;

        if (!scene)
        {
            fn_callback();
            return;
        }

        var parallax = scene.parallaxBackground;

        // Every exit below goes through this wrapper, so the parallax is re-enabled even on paths
        // that never disabled it.
        CallbackVoid callback = delegate()
        {
            parallax.isEnabled = true;
            fn_callback();
        };

        // Map keys are one below this value: with playerNextLevel 12, the piece and photo under
        // key 11 are used.
        int oldLevel = LevelManager.Instance.playerNextLevel;

        if (LevelManager.Instance.canShowCheckIn(oldLevel))
        {
            WebSprite my_photo = parallax._my_photo;
            if(my_photo != null)
            {
                if (parallax._level_obj.ContainsKey(oldLevel-1))
                {
                    Collection.Piece levelPiece = parallax._level_obj[oldLevel-1];

                    var player_photo_obj = my_photo.gameObject;
                    var player_photo_tween = NGUITools.AddMissingComponent<UTweenable>(player_photo_obj);
                    // Captured before the photo is attached to the level piece, so the tween moves
                    // it from that piece back to where it was.
                    var end_pos = player_photo_tween.getPosition();

                    if(parallax._level_photos.ContainsKey(oldLevel-1))
                    {
                        // Hides the photo already shown on that level so only the player's photo
                        // appears on the piece during the move.
                        parallax._level_photos[oldLevel-1].gameObject.SetActive(false);
                    }

                    parallax.attachLevelPlayerPhoto(my_photo.GetComponent<UIWidget>(), levelPiece, 0);
                    parallax.isEnabled = false;

                    // Input stays blocked for the whole animation and is unblocked in the final
                    // step, just before the callback.
                    BlockGUI block_gui = new BlockGUI(scene.gameObject);
                    // Sequence: 0.5 s wait, 2 s eased move, 0.5 s wait, then unblock and continue,
                    // about 3 s in total.
                    parallax.tween.runAction(player_photo_tween,
                        UTweenAction.DelayTime(.5f)
                        .then(UTweenAction.Ease(Easing.EaseInOut,
                            UTweenAction.MoveTo(2f, end_pos)))
                        .then(UTweenAction.DelayTime(0.5f))
                        .then(UTweenAction.CallFunc(delegate {
                            block_gui.unblockGUI();
                            callback();
                        })));
                }
                else
                {
                    callback();
                    return;
                }
            }
            else
            {
                callback();
                return;
            }
        }
        else
        {
            callback();
            return;
        }
    }
}
