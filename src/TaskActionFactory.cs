/*
 * Declares task action kinds, numbered 1 to 16 with no zero member, and the facing options for a
 * walk target.
 */
using UnityEngine;

public enum TaskActionType
{
    MoveTo = 1,
    SmallDialog = 2,
    HeroAction = 3,
    Delay = 4,
    SomeTimeLaterStart = 5,
    SomeTimeLaterHide = 6,
    ChangeState = 7,
    BigDialog = 8,
    ChangeStateChoose = 9,
    CameraFollowHero = 10,
    ChangeStateWithTimer = 11,
    ChangeStateTemporary = 12,
    HideHero = 13,
    MarkTaskDone = 14,
    FocusOnGroup = 15,
    GivePrize = 16
}

public enum WalkTargetAction
{
    Auto = 0,
    RotateToCamera = 1,
    FaceTarget = 2,
    Angle270 = 3,
    Angle180 = 4,
}
