/*
 * Runs the daily bonus wheel. init asks the manager for today's sector and its gift up front and
 * passes the sector to the wheel as its category. The first press of the start button spins the
 * wheel and fires signalOnGiftReceived; once the spin starts, the button hides and the popup can
 * no longer be dismissed. When the wheel stops, the gift is laid out either in the jackpot zone or
 * as one main prize, and the button comes back as "Get reward". The second press claims the gift,
 * flies the prizes toward scene buttons and closes the popup after one second.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DailyBonusPopUp : PopUp
{
    [HeaderAttribute("DailyBonusPopUp config")]
    [NonSerialized]
    public SignalVoid signalGetRewardClick = new SignalVoid();
    public List<Sprite> prizeIcons = new List<Sprite>();
    public CandyButton startButton;
    public Wheel wheel;
    public Transform prizeZone;
    public DailyBonusPrize mainPrize;
    public UTweenManager tween;
    public SignalVoid signalOnGiftReceived = new SignalVoid();
    public Transform jackpotZone;
    public AudioClip soundOnPrize;
    public List<DailyBonusPrize> jackpotList = new List<DailyBonusPrize>();

    public enum PrizeIcons
    {
        Booster_Bomb,
        Booster_Stripes,
        Booster_Shuffle,
        Booster_Swipe,
        Booster_Start_Moves5,
        Booster_Start_BombStripe,
        Booster_Start_Super,
        Coins,
        Lives
    }

    private List<DailyBonusPrize> prizes = new List<DailyBonusPrize>();
    /// <summary>
    /// is_wheel_started is set by the wheel's start signal, not by the click, and is_process_end
    /// ensures the reward is claimed only once.
    /// </summary>
    private bool is_process_end = false;
    private bool is_wheel_started = false;
    private int sector;
    private BonusGift gift;

    private void init()
    {
        title = Translation._("Daily Bonus");

        startButton.signalOnClick.AddListener(onStartClick);

        sector = DailyBonusManager.Instance.getDailyBonusSector();
        gift = DailyBonusManager.Instance.getSectorGift(sector);

        wheel.category = sector;
        wheel.signalOnAnimationStarted.AddListener(onWheelStart);
        wheel.signalOnWheelEnd.AddListener(onWheelEnd);

        prizeZone.gameObject.SetActive(false);
    }

    private void onStartClick()
    {
        // Until the wheel reports that it has started, a press spins it; after that, a press
        // claims the reward unless it was already claimed.
        if (!is_wheel_started) {
            wheel.startWheelAnimation();
            signalOnGiftReceived.Invoke();
        }
        else {
            if (!is_process_end) {
                onGetRewardClick();
            }
        }
    }

    private void blockPopUp()
    {
        // Turning this off also stops the black-overlay handler from PopUp.initContent, because
        // that handler checks the flag again on each click.
        hideOnBlackOverlayClick = false;
        popUpBackground.hideCloseButton();
    }

    private void onWheelStart()
    {
        is_wheel_started = true;
        startButton.gameObject.SetActive(false);

        blockPopUp();
    }

    private void onWheelEnd()
    {
        startButton.buttonText = Translation._("Get reward");
        startButton.gameObject.SetActive(true);

        wheel.hideWheel();
        prizeZone.gameObject.SetActive(true);
        mainPrize.gameObject.SetActive(false);
        jackpotZone.gameObject.SetActive(false);

        if (gift != null) {
            // for jackpot sector
            if (gift.boosters.Count > 1) {
                jackpotZone.gameObject.SetActive(true);
                // jackpotList is laid out as coins at 0, lives at 1 and one slot per booster from
                // 2 on, so it needs two more entries than the gift has boosters.
                showCoinsReward(jackpotList[0], gift.coins);
                showLivesReward(jackpotList[1], gift.unlimitedLivesTime);

                List<Booster> arr = new List<Booster>(gift.boosters.Keys);
                for (int i = 0; i < arr.Count; i++) {
                    showBoosterReward(jackpotList[i+2], arr[i], gift.boosters[arr[i]]);
                }
            }
            else {
                mainPrize.gameObject.SetActive(true);
                // Outside the jackpot, coins are shown in place of boosters when both are present.
                if (gift.coins > 0)
                {
                    showCoinsReward(mainPrize, gift.coins);
                }
                else {
                    foreach (KeyValuePair<Booster, int> prize in gift.boosters)
                    {
                        // show only first prize.
                        Booster booster_id = prize.Key;
                        int quantity = prize.Value;
                        showBoosterReward(mainPrize, booster_id, quantity);
                        break;
                    }
                }
            } 

            SoundManager.playEffect(soundOnPrize);
        }
    }

    private void showCoinsReward(DailyBonusPrize target, int quantity)
    {
        // The prize flies to the coins button only when the parent is a ChooseLevelScene;
        // otherwise flyTo stays null.
        ChooseLevelScene scene = parentScene as ChooseLevelScene;
        Transform fly_to = null;
        if (scene != null) {
            fly_to = scene.coinsButton.transform;
        }
        showReward(target, PrizeIcons.Coins, "x" + quantity, fly_to);
    }

    private void showBoosterReward(DailyBonusPrize target, Booster booster, int quantity)
    {
        ChooseLevelScene scene = parentScene as ChooseLevelScene;
        Transform fly_to = null;
        if (scene != null) {
            fly_to = scene.playButton.transform;
        }
        // The cast maps by integer value, so Booster value n uses prizeIcons[n]; the booster
        // entries of PrizeIcons must match Booster's values.
        showReward(target, (PrizeIcons)booster, "x" + quantity, fly_to);
    }

    private void showLivesReward(DailyBonusPrize target, long lives_duration)
    {
        ChooseLevelScene scene = parentScene as ChooseLevelScene;
        Transform fly_to = null;
        if (scene != null) {
            fly_to = scene.livesButton.transform;
        }
        // The duration is treated as milliseconds and cut down to whole hours: 7,200,000 gives 2
        // and 5,400,000 gives 1.
        long unlimited_hours = lives_duration / 1000 / 3600;
        string reward_text = Translation._("{hours}h", new Dictionary<string, string>() {
            {"hours", unlimited_hours.ToString()}
        });
        showReward(target, PrizeIcons.Lives, reward_text, fly_to);
    }

    private void showReward(DailyBonusPrize target, PrizeIcons icon, string quantity, Transform flyTo)
    {
        int icon_i = (int)icon;
        Sprite icon_img = null;
        // An icon index beyond the configured sprites leaves the icon null instead of throwing.
        if(icon_i < prizeIcons.Count)
        {
            icon_img = prizeIcons[icon_i];
        }

        target.flyTo = flyTo;
        target.setIcon(icon_img, quantity);
        // Each prize shown is remembered so that onGetRewardClick can animate it.
        prizes.Add(target);
    }

    private void shareWin(CallbackSuccess callback)
    {
        if (gift != null) {
            ShareManager.Instance.shareWinPrize(gift.title, callback);
        }
        else {
            callback(false);
        }
    }

    private void onGetRewardClick()
    {
        // This is set first so that a later press cannot claim the reward again.
        is_process_end = true;

        if (gift != null) {
            DailyBonusManager.Instance.getDailyBonusReward(gift);
        }

        // The same duration drives the fly animations and the delay before closing, so the popup
        // closes as the animations end.
        float time = 1f;

        foreach (DailyBonusPrize item in prizes) {
            item.showFlyAnimation(tween, time);
        }
        startButton.gameObject.SetActive(false);
        EachSecond.waitSeconds(time, delegate {
            hideInitiated();
        });
    }

    private void onGetButtonClick()
    {
        if (is_process_end) {
            signalGetRewardClick.Invoke();
            hide();
        }
    }

    public static void createPopUp(GameScene parent, Callback<DailyBonusPopUp> callback)
    {
        openPopUp<DailyBonusPopUp>(parent, "DailyBonusPopUp",
            delegate(DailyBonusPopUp popup) {
                popup.init();
                callback(popup);
            }
        );
    }

    public static void initDailyBonusButton(ChooseLevelScene scene)
    {
        if (DailyBonusManager.Instance.isDailyBonusTime()) {
            // The wheel button is shown only while the manager reports bonus time, and it hides
            // once the popup's start button spins the wheel.
            scene.wheelButton.signalOnClick.AddListener(delegate {
                createPopUp(scene, (DailyBonusPopUp popup)=> {
                    popup.signalOnGiftReceived.AddListener(delegate {
                        scene.wheelButton.gameObject.SetActive(false);
                    });
                });
            });
        }
        else {
            scene.wheelButton.gameObject.SetActive(false);
        }
    }
}
