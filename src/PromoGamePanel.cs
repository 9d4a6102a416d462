/*
 * Cross-promotion list built once from the API's promo games. Games whose package is not installed
 * come first and installed ones follow, each group keeping its original order. Each game gets an
 * instance of the item prefab, initialised through CrossPromoViewer.
 */
using System.Collections.Generic;
using UnityEngine;

public class PromoGamePanel : MonoBehaviour
{
	[Header("PromoGamePanel config")]
    public GameObject oneItemPrefab;
    public UIGrid itemList;
    public UIScrollView scroll;
    public UIPanel scrollPanel;

	List<PromoGame> games;

    void Start() {

    }

    List<PromoGame> buildGamesList(List<PromoGame> original_game) {
        List<PromoGame> new_games_list = new List<PromoGame>();
        List<PromoGame> installed_games = new List<PromoGame>();

        foreach (PromoGame p in original_game) {
            if (IsPackageInstalled.isPackageInstalled(p.package)) {
                installed_games.Add(p);
            } else {
                new_games_list.Add(p);
            }
        }

        new_games_list.AddRange(installed_games);
        return new_games_list;
    }

    bool is_built;
    public void createPromoPanel() {

        // The build runs once per component, so later calls show the list as it was first built.
        if (!is_built) {
            is_built = true;
            List<PromoGame> all_promos = Api.Instance.promoGames.getAllPromos( );
            games = buildGamesList( all_promos );
            foreach (PromoGame p in games) {
                GameObject item = NGUITools.AddChild(itemList.gameObject, oneItemPrefab);
                CrossPromoViewer viewer = item.GetComponent<CrossPromoViewer>();
                viewer.init( p );
	    }
		    
	    itemList.Reposition();
	    }
        // Runs on every open, including after the list is already built, so the scroll starts from
        // its reset position.
        scroll.ResetPosition();
        
    }
}
