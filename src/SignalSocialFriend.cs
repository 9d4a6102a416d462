/*
 * A UnityEvent that hands a SocialFriend to its listeners; Serializable lets Unity store it.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class SignalSocialFriend : UnityEvent<SocialFriend>
{
}
