using UnityEngine;
using QuestType = SerTask.QuestType;

public class MapConfig_Heroes : MonoBehaviour {

	public PrefabDictionaryGameObject heroes;
}
