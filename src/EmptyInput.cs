/*
 * Input type that adds no members to the ShuffleMatch3Input base.
 */
using UnityEngine;

public class EmptyInput : ShuffleMatch3Input
{
}
