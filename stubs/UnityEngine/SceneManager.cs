// Stand-in for UnityEngine.SceneManagement: no scene files. LoadScene/LoadSceneAsync only queue the name; at the
// start of the next EngineLoop.RunFrame a root GameObject named after the scene is built with a UIPanel and the
// scene's root classes (InspectorFiller.sceneRootTypes: the inspector.json table, else the class `name`,
// `name`Scene or `name`PopUp); each class's inspector fields are filled before its Awake, after the children the
// table names (InspectorFiller.addChildren). Nothing is unloaded, whatever the mode.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive,
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		// Done once the root is built (next frame).
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			EngineLoop.sceneQueue.Add(new System.Collections.Generic.KeyValuePair<string, AsyncOperation>(sceneName, op));
			return op;
		}

		internal static void build(string sceneName)
		{
			System.Collections.Generic.List<System.Type> types = InspectorFiller.sceneRootTypes(sceneName);
			if (types.Count == 0)
			{
				Debug.LogError("No root class for scene '" + sceneName + "'");
				return;
			}
			GameObject root = new GameObject(sceneName);
			root.AddComponent<UIPanel>();
			InspectorFiller.addChildren(root);
			foreach (System.Type type in types)
				root.addComponent(type, c => InspectorFiller.fill(c, c));
		}
	}
}
