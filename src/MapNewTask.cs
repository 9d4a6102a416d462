/*
 * Map popup showing a task's translated title and its icon, looked up in the map config by the
 * task's icon key. show resets the widget to transparent and fades it in over 0.3 s; hide fades it
 * out and then removes the node from its parent.
 */
using UnityEngine;

public class MapNewTask : MonoBehaviour {
    [SerializeField] UI2DSprite taskIcon;
    [SerializeField] CandyLabel taskTitle;
	[SerializeField] CandyLabel commonTitle;
	public UTweenable node;
    public UTweenManager tween;

    public void setTaskIcon(Sprite icon) {
        taskIcon.sprite2D = icon;
    }

    public void setTaskTitle(string title) {
        taskTitle.text = title;
    }

    public void setTaskInfo(SerTask task) {
        setTaskTitle(Translation._(task.title));
        setTaskIcon(MapConfig.Instance.tasks.getValue(task.icon));
    }

    public void show() {
        tween.stopAllActions(node);
        node.setAlphaWidget(0);
        tween.runAction(node, UTweenAction.FadeToWidget(0.3f, 1));
    }

    public void hide() {
        tween.stopAllActions(node);
        tween.runAction(node, UTweenAction.FadeToWidget(0.3f, 0).then(UTweenAction.RemoveFromParent()));
    }

}
