/*
 * Road map list of collections. The first createRoadPanel builds one card per RoadInfo from
 * LevelManager and hooks each to the shared scroll view and to opening its collection. Later calls
 * reuse the existing cards. Either way the scroll view is then centred on the last opened card in
 * list order, if there is one.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadPanel : MonoBehaviour
{
	[Header("RoadPanel config")]
	public GameObject oneItemPrefab;
    public UITable itemList;
    public UIScrollView scrollViewRoad;

    bool is_initialized;
    void Start() {

    }

    private void onCollectionClick(int coll_id) {
        LevelManager.Instance.openCollectionById( coll_id, null);
    }

    public void createRoadPanel() {
        RoadOneCollection actual_collection = null;
        if (!is_initialized) {
            is_initialized = true;
            // Fetched once and shared by all cards, which index it by collection id.
            List<PlayerShort>[] friends_collection = LevelManager.Instance.getFriendsOnCollection();
            List<RoadInfo> all_road = LevelManager.Instance.getRoadInfo();
            for (int i = 0; i < all_road.Count; i++) {
                RoadInfo cur_info = all_road[i];
                GameObject newOne = NGUITools.AddChild(itemList.gameObject, oneItemPrefab);
                RoadOneCollection new_script = newOne.GetComponent<RoadOneCollection>();
                new_script.createRoadOneCollection(cur_info, friends_collection);
                new_script.setScrollView( scrollViewRoad );
                new_script.signalCollectionClick.AddListener(onCollectionClick);
                
                // Overwritten for each opened card, so the last opened one in road order wins.
                if (new_script.is_opened) {
                    actual_collection = new_script;
                }
            }
            itemList.Reposition();
        } else {
            // is_opened was captured when each card was built, so this pass does not see
            // collections opened since then.
            RoadOneCollection[] existing = itemList.GetComponentsInChildren<RoadOneCollection>();
            for (int i = 0; i < existing.Length; i++) {
                if (existing[i].is_opened) {
                    actual_collection = existing[i];
                }
            }
        }

        if (actual_collection != null) {
            scrollViewRoad.centerOn(actual_collection.transform);
        }

	}


}
