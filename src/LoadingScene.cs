/*
 * Loading screen that runs a LoadingTask and shows its progress as a percent label, then hands
 * control to the completion callback.
 */
using UnityEngine;

public class LoadingScene : GameScene {
	
	private const string Loading = "Loading";
	
	public UILabel _loading_percents;
	
	private int _last_percents = -1;
	
	private void Start()
	{
		_loading_percents.text = string.Empty;
	}
	
	public void runLoadingTask (LoadingTask task, CallbackVoid result)
	{
		// Resetting to -1 makes the first report, even 0, update the label; after that the text
		// changes only when the percent value changes.
		_last_percents = -1;
		task.prepare();
		task.start((int percents) =>
		{
			if (percents != _last_percents)
			{
				_last_percents = percents;
				_loading_percents.text = percents.ToString() +"%";
			}
		}, 
		result);
	}
	
	public static void openScene (GameScene.Callback<LoadingScene> callback, bool sync = false)
	{
		if (sync)
		{
			openScene<LoadingScene>(Loading, callback);
		}
		else
		{
			openSceneAsync<LoadingScene>(Loading, callback);
		}
	}
}
