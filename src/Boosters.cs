/// <summary>
/// Holds plain enums used across the game: move discounts, boosters, click action categories, tween
/// direction and enable or disable rules, panel modes, buttons and states, payment categories and
/// tile replacement kinds. None of them carry logic. Several have explicit numbers, and those
/// numbers matter wherever the values are stored or compared as integers.
/// </summary>
public enum AdditionalMovesDiscount
{
    NoCoinsDiscount = 1,
    LastLifeDiscount = 2
}

public enum Booster
{
    Bomb,
    Stripes,
    Shuffle,
    Swipe,
    Start_Moves5,
    Start_BombStripe,
    Start_Super
}

/// <summary>
/// These values are explicit and not in declaration order. No member has 12 or 14, so a new member
/// needs a number that is checked against all the others, not one based on its position.
/// </summary>
public enum ClickActionCategory
{
    None = 0,
    Bush = 1,
    Self_Dance = 2,
    Self_Relax = 3,
    Self_Sweep = 5,
    Lion_Voice = 4,
    Lion_Play = 6,
    Self_Reading = 7,
    Bench_Right = 8,
    Bench_Left = 9,
    Flowers = 10,
    Self_Selfie = 11,
    Fountain = 13,
    Lantern = 15,
    TicketOffice = 16,
    BirdTree = 17,
    LionAviary = 18,
    ZebraAvairy = 19,
    Tree = 20,
    Sculpture = 21,
    ElephantAvairy = 22,
    HippoAviary = 23
}

namespace AnimationOrTween
{
    /// <summary>
    /// Signed values make Forward and Reverse opposites, with Toggle at zero.
    /// </summary>
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}

public enum Mode
{
    ModeMessage,
    ModePromo,
    ModeSettings,
    ModeClose
}

public enum PanelButton
{
    Message,
    Promo,
    Settings
}

public enum PanelStatus
{
    Closed,
    OpenMessages,
    OpenPromo,
    OpenSettings
}

namespace AnimationOrTween
{
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }
}

/// <summary>
/// None is zero, so default(PaymentCategory) means no category.
/// </summary>
public enum PaymentCategory
{
    None = 0,
    Lives = 1,
    Moves = 2,
    Moves_Discount = 3,
    Boosters = 4,
    StartingBoosters = 5,
    Promo = 6,
    TaskTimer = 7
}

public enum Replacement
{
    Gum,
    Chocolate,
    Beton,
    Spiral,
    StripedFruit,
    Grate,
    SuperFruit,
    Bomb
}
