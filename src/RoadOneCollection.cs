/*
 * One collection card on the road map. createRoadOneCollection fills it from a RoadInfo: index,
 * level range, translated city, star count, and up to three friend photos. The collection flag is
 * set only when LevelManager reports the collection opened. The button is enabled only for opened
 * collections and raises signalCollectionClick with the collection id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoadOneCollection : MonoBehaviour
{
    public GGButton meButton;
    public CandyLabel collectionTitle;
    public CandyLabel starsTitle;
    public CandyLabel collectionIndexTitle;
    public CandyLabel collectionLevelsFromTo;
    public UI2DSprite collectionSprite;
    [NonSerialized]
    [Header("CupFriendPopUp config")]
    public SignalInt signalCollectionClick = new SignalInt();
    public List<WebSprite> friendPhotos = new List<WebSprite>();
    public List<Transform> transformFriendPhotos = new List<Transform>();

    [NonSerialized]
    public bool is_opened;
    private RoadInfo info;

    void Start() {

    }

    private void onCollectionClick() {
        signalCollectionClick.Invoke(info.collection_id);
    }
    
    public void setScrollView(UIScrollView scrool_view) {
        UIDragScrollView scroll_view = GetComponent<UIDragScrollView>();
        scroll_view.scrollView = scrool_view;
    }

    /// <summary>
    /// friends_collection is indexed by collection_id, so the array needs an entry at that index.
    /// </summary>
    public void createRoadOneCollection(RoadInfo road_item, List<PlayerShort>[] friends_collection) {
        info = road_item;
        is_opened = LevelManager.Instance.isCollectionOpened(road_item.collection_id);
        
        meButton.signalOnClick.AddListener(onCollectionClick);
        meButton.isEnabled = is_opened;
        
        collectionIndexTitle.text = road_item.collection_id.ToString();
        // The char '-' joins the two strings, e.g. levels 1 and 15 give "1-15".
        collectionLevelsFromTo.text = road_item.first_level.ToString() + '-' + road_item.last_level.ToString();

        if (is_opened) {
            collectionSprite.sprite2D = LevelManager.Instance.getCollectionFlag(road_item.collection_id);
        }
        collectionTitle.text = Translation._(road_item.city);

        starsTitle.text = road_item.cur_stars + "/" + road_item.max_stars;
        List<PlayerShort> cur_friends_collection = friends_collection[road_item.collection_id];
        // Exactly three photo slots are filled or hidden, so both photo lists need at least three
        // entries; friends beyond the third are not shown.
        for (int i = 0; i < 3; i++) {
            if (i < cur_friends_collection.Count) {
                transformFriendPhotos[i].gameObject.SetActive(true);
                friendPhotos[i].spriteUrl = cur_friends_collection[i].photo;
            } else {
                transformFriendPhotos[i].gameObject.SetActive(false);
            }
	    }
    }


}
