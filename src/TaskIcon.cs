/*
 * Drives the task button on the map. It wires the button click in createTaskIcon and toggles an
 * attention marker depending on whether new tasks exist. At Start it shows the tutorial arrow when
 * TutorialManager says it is time.
 */
using UnityEngine;


public class TaskIcon : MonoBehaviour
{
	public Transform taskAttentionIcon;
    public CallbackVoid hookOnClick;		// highest priority callback
    public TutorialArrow arrow;

    public SignalVoid signalTaskIconClick = new SignalVoid();

    public void createTaskIcon() {
        // Clicks reach buttonClick only after this has been called.
        GetComponent<GGButton>().signalOnClick.AddListener(buttonClick);
        refreshTaskAttention();
    }
    
    void buttonClick() {
        // The hook is one-shot: it runs before the signal listeners and is then cleared, so a hook
        // that sets a new hook of its own has it overwritten here.
        if (hookOnClick != null) {
            hookOnClick();
            hookOnClick = null;
        }
        
        signalTaskIconClick.Invoke();

        if (arrow != null) {
            // Any click hides the arrow, whether or not a hook was set.
            arrow.gameObject.SetActive(false);
        }
    }
    
    public void refreshTaskAttention()
    {
    	if(TaskManager.Instance.hasNewTasks())
    	{
    		showTaskAttentionIcon();
    	}
    	else
    	{
    		hideTaskAttentionIcon();
    	}
    }

    public void showTaskAttentionIcon()
    {
    	taskAttentionIcon.gameObject.SetActive(true);
    }

    public void hideTaskAttentionIcon()
    {
    	taskAttentionIcon.gameObject.SetActive(false);
    }
    
    public void Start () {
        if (arrow != null) {
            if (TutorialManager.isTimeToShowTasksArrow()) {
                arrow.gameObject.SetActive(true);
            }
            else {
                arrow.gameObject.SetActive(false);
            }
        }
    }
}
