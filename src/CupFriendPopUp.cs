/*
 * Announces the star champion of a city, either the player or a friend, with the winner's photo.
 * createPopUp runs init, which stores the winner and city key and sets the photo. Start later
 * builds the title and message from them and hooks the OK button, which hides the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CupFriendPopUp : PopUp
{
    #region Controls
    public CandyLabel decription;
    public GGButton okButton;

    public WebSprite friendPhotoSprite;

    #endregion

    [HeaderAttribute("CupFriendPopUp config")]
    #region Signals API

    [NonSerialized]
    public SignaInnerProduct signalBoosterClick = new SignaInnerProduct();

    #endregion

    private FriendScore winner_friend;
    /// <summary>
    /// Untranslated city key; Start translates it for both the title and the {city} placeholder.
    /// </summary>
    private string city_title = string.Empty;

    void init(FriendScore winner_friend, string city_title)
    {
        this.winner_friend = winner_friend;
        this.city_title = city_title;

        friendPhotoSprite.spriteUrl = winner_friend.player.photo;
    }

    void Start()
    {
        title = Translation._(city_title);
        okButton.signalOnClick.AddListener(onOkClick);

        string description_text = string.Empty;

        string city = Translation._(city_title);

        // is_me chooses between the congratulation text and a text that names the friend and
        // prompts the player to collect more stars.
        if(winner_friend.is_me)
        {
            description_text = Translation._("You are the champion in the city {city}. You have collected more stars than your friends.",
               new Dictionary<string, string>() { { "city", city} });
        }
        else
        {
            description_text = Translation._("{name} is the champion in the city {city}. Collect more stars to become the champion!",
                new Dictionary<string, string>() { { "name", winner_friend.player.name }, { "city", city } });
        }

        decription.text = description_text;
    }

    void onOkClick()
    {
        hide();
    }

    #region API

    public static void createPopUp(GameScene parent, FriendScore winner_friend, string city_title, Callback<CupFriendPopUp> callback)
    {
        openPopUp<CupFriendPopUp>(parent, "CupFriendPopUp", delegate (CupFriendPopUp popup)
        {
            popup.init(winner_friend, city_title);
            callback(popup);
        });
    }

    #endregion API

}
