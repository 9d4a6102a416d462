/*
 * Holds what a purchase confirmation shows: a quantity, an icon that defaults to coins, and
 * success and failure labels that default to empty.
 */
using UnityEngine;

public class PaymentConfirmationInfo
{
    public enum Icon
    {
        Booster_Bomb,
        Booster_Stripes,
        Booster_Shuffle,
        Booster_Swipe,
        Booster_Start_Moves5,
        Booster_Start_BombStripe,
        Booster_Start_Super,
        Coins
    }
    public int quantity;
    public Icon icon = Icon.Coins;
    public string successLabel = string.Empty;
    public string failLabel = string.Empty;
}
