/*
 * Inspector data: a group id, its current state and icons per state.
 */
using UnityEngine;

public class MapTaskGroup : MonoBehaviour
{
    public string groupId = string.Empty;
    public string currentState = string.Empty;

    public PrefabDictionarySprite stateIcons = new PrefabDictionarySprite();
}
