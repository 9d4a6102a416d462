/*
 * A UnityEvent that hands a Player to its listeners; Serializable lets Unity store it.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class SignalPlayer : UnityEvent<Player>
{
}
