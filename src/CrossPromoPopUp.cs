/*
 * Shows a scrollable list of promoted games and runs the caller's callback once when the popup is
 * closed through signalOnClose. init puts games that are not installed first, creates one viewer
 * per game under the grid, then repositions the grid and resets the scroll. Start sets the title,
 * keeps the scroll panel one depth above the popup and hooks onCloseClick.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrossPromoPopUp:PopUp
{
    [HeaderAttribute("CrossPromoPopUp config")]
    public GameObject oneItemPrefab;
    public UIGrid itemList;
    public UIScrollView scroll;
    public UIPanel scrollPanel;

    private CallbackVoid callback;
    private List<PromoGame> games;

    private void Start ()
    {
        title = Translation._("More Games");
        signalOnClose.AddListener(onCloseClick);
        scrollPanel.depth = myDepth + 1;
    }

    public void onCloseClick()
    {
        if (callback != null)
        {
            callback();
            // Clearing the callback ensures it runs at most once.
            callback = null;
        }
    }

    private List<PromoGame> buildGamesList(List<PromoGame> original_game)
    {
        List<PromoGame> installed = new List<PromoGame>();
        List<PromoGame> not_installed = new List<PromoGame>();

        foreach (PromoGame item in original_game)
        {
            if (IsPackageInstalled.isPackageInstalled(item.package))
            {
                installed.Add(item);
            }
            else
            {
                not_installed.Add(item);
            }
        }

        // Installed games go after the others, and each group keeps its input order: [A installed,
        // B, C installed] becomes [B, A, C].
        not_installed.AddRange(installed);

        return not_installed;
    }

    private void init(List<PromoGame> original_game, CallbackVoid callback)
    {
        games = buildGamesList(original_game);
        this.callback = callback;

        foreach (PromoGame item in games)
        {
            GameObject obj = NGUITools.AddChild(itemList.gameObject, oneItemPrefab);
            CrossPromoViewer viewer = obj.GetComponent<CrossPromoViewer>();
            viewer.init(item);
        }
        itemList.Reposition();
        scroll.ResetPosition();
    }

    public static void createPopUp(GameScene parent, List<PromoGame> games, CallbackVoid callback)
    {
        openPopUp<CrossPromoPopUp>(parent, "CrossPromoPopUp",
            delegate(CrossPromoPopUp popup) {
                popup.init(games, callback);
            }
        );
    }
}
