/*
 * A bridge tile between collections, drawn open or closed and clickable only when open; a click
 * reports the id of the target collection.
 */
using UnityEngine;

public class ParallaxBridge : ParallaxClickableNode {
	public UI2DSprite spriteBackground;
	[Header("Sprite Background")]
	public Sprite textureOpen;
	public Sprite textureClosed;

	[System.NonSerialized]
	public bool isOpened = false;

	[System.NonSerialized]
	public SignalInt signalOnBridgeClick = new SignalInt();
	
	int next_collection_id = 1;

	void onClick() {
		signalOnBridgeClick.Invoke(next_collection_id);
	}
	
	public void init(int next_collection_id) {
		this.next_collection_id = next_collection_id;
		
		button.signalOnClick.AddListener(onClick);
		
		bool _isOpened = false;
		
		// Id 0 means there is no next collection, so the bridge opens once all levels are passed;
		// otherwise it follows the target collection's opened state.
		if (next_collection_id == 0) {
			_isOpened = LevelManager.Instance.isAllLevelsPassed();
		}
		else {
			_isOpened = LevelManager.Instance.isCollectionOpened(next_collection_id);
		}
		
		isOpened = _isOpened;
		
		if (!_isOpened) {
			spriteBackground.sprite2D = textureClosed;	
			button.isEnabled = false;
		}else {
			spriteBackground.sprite2D = textureOpen;
			button.isEnabled = true;
		}
	}
	
}
