/*
 * Holds fixed numbers for the game economy as constants, mostly coin amounts. ProductId multiplies
 * the booster base values into pack prices. The lives refill values equal the coin prices of
 * ProductId's refill products, but ProductId writes those numbers as literals rather than reading
 * these constants.
 */
using UnityEngine;

public class PriceList
{
    // coins
    public const int BoosterBase_Bomb				= 1000;
    /// <summary>
    /// These are base prices for the in-level boosters, which ProductId scales per pack; for
    /// example, the stripes pack of 3 costs 2 × 2000 − 50 = 3950 coins.
    /// </summary>
    public const int BoosterBase_Stripes			= 2000;
    public const int BoosterBase_Shuffle			= 1500;
    public const int BoosterBase_Swipe              = 1500;

    /// <summary>
    /// Start boosters are priced from these bases in the same way; for example, the start_super
    /// pack of 3 costs 2 × 500 − 50 = 950 coins.
    /// </summary>
    public const int StartingBoosterBase_Start_Moves5				= 2000;
    public const int StartingBoosterBase_Start_BombStripe			= 1000;
    public const int StartingBoosterBase_Start_Start_Super			= 500;

    public const int Lives_Refill_Full  			= 900;
    public const int Lives_Refill_Half  			= 500;

    public const int ChangeCategory                 = 5;

    public const int Achievement_Tier1_A			= 5;		
    public const int Achievement_Tier1_B 			= 15;		
    public const int Achievement_Tier1_C            = 40;

    public const int Achievement_Tier2_A 			= 5;		
    public const int Achievement_Tier2_B			= 30;		
    public const int Achievement_Tier2_C			= 100;		

    // coins
    public const int CoinsFor1							  = 1000;
    public const int CoinsForFriend						  = 500;

    // coins
    public const int WeekendSale1_Coins				      = 1000;
    public const int WeekendSale2_Coins				      = 5000;
    public const int WeekendSale3_Coins				      = 10000;
    public const int WeekendSale4_Coins				      = 30000;
    public const int WeekendSale5_Coins				      = 60000;
    public const int WeekendSale6_Coins				      = 170000;

    // coins
    public const int StarterPack_Coins				      = 5000;

    public const int BuyCoins1                            = 1000;
    public const int BuyCoins2                            = 2000;
    public const int BuyCoins5                            = 5500;
    public const int BuyCoins10                           = 11000;
    public const int BuyCoins21                           = 26000;
    public const int BuyCoins40                           = 51000;
    public const int BuyCoins100                          = 130000;

    public const int DailyBonus_Day1                      = 2;		
    public const int DailyBonus_Day3                      = 4;		
    public const int DailyBonus_Day5                      = 8;		
}
