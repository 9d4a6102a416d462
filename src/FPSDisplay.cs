/*
 * Shows frame time and FPS in the top-left corner in debug builds only; in other builds the object
 * disables itself at Start.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	
	void Start()
	{
		if (Debug.isDebugBuild)
		{
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	void Update()
	{
		// Exponential moving average that moves 10% toward each new frame time, e.g. an average of
		// 0.016 s and a 0.026 s frame give 0.017 s.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI()
	{
		int w = Screen.width;
		int h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
		float ms = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", ms, fps);
		GUI.Label(rect, text, style);
	}
}
