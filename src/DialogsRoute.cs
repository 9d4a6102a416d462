/*
 * A launch mini-route that shows the collection's dialog for the player's next level before
 * continuing, or continues at once when none exists.
 */
using UnityEngine;

public class DialogsRoute
{

	static bool isDialogTime( Collection collection_info )
	{
		int level_id = LevelManager.Instance.playerNextLevel;
		
		// The dialogs are keyed by level id.
		if(collection_info.dialogs.ContainsKey( level_id ))
		{
			return true;
		}
		
		return false;
	}

	static public void miniRoute( GameScene gscene, MiniRouteParams args, CallbackVoid callback )
	{
		ChooseLevelScene scene = gscene as ChooseLevelScene;
		Collection collection = scene._params.collection;
		
		if (! isDialogTime(collection) ) {
			callback();
			return;
		}
		
		// The route's callback is passed on, so the route continues only when the dialog flow
		// calls it.
		DialogOverlay.showDialogBeforeLevel( scene, callback );
	}

}
