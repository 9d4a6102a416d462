/*
 * Changes an object's sprite to a named state, either at once or with a squash-and-hop tween. It
 * also passes the state to any MapSpriteAnimation so the animation starts or stops. The renderer,
 * IsoTransform and tween node are looked up on first use and cached.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MapSpriteStates : MonoBehaviour {
	/// <summary>
	/// Marks the tweens this component starts so the next change can stop them.
	/// </summary>
	private const int DefaultActionTag = 90501;
	
	[Serializable]
	public class State {
		public string stateId;
		
		public Sprite texture;
		
		public bool animateChange = true;
	}
	
	[NonSerialized]
	public MapSpriteAnimation spriteAnimation;
	
	public List<State> states = new List<State>();

	private SpriteRenderer _render;
	private Isometry.IsoTransform _myIso;
	private UTweenable _tweenableNode;
	
	void Start () {
		// Replaces any reference set earlier with the component on this object, which may be null.
		spriteAnimation = GetComponent<MapSpriteAnimation>();
	}

	private SpriteRenderer spriteRenderer {
		get {
			if (_render == null) {
				_render = GetComponent<SpriteRenderer>();
			}
			return _render;
		}
	}
	
	private void changeTextureSimple(MapSpriteStates.State st) {
		if (spriteRenderer != null) {
			spriteRenderer.sprite = st.texture;
		}
		if (spriteAnimation != null) {
			spriteAnimation.setState(st.stateId);
		}
	}

	private Isometry.IsoTransform myIso {
		get {
			if (_myIso == null) {
				_myIso = GetComponent<Isometry.IsoTransform>();
			}
			return _myIso;
		}
	}
	
	private UTweenable tweenableNode {
		get {
			if (_tweenableNode == null) {
				_tweenableNode = myIso.tweenNode;
			}
			return _tweenableNode;
		}
	}
	/// <summary>
	/// Stops running scale, position and tagged tweens first so changes do not stack. If the target
	/// sprite is already shown, it eases the node back to rest and returns early.
	/// </summary>
	private void changeTextureAnimated(MapSpriteStates.State state) {
		if (!state.animateChange) {
			changeTextureSimple(state);
			return;
		}
		UTweenable my_node = tweenableNode;
		UTweenManager manager = Isometry.IsoSorting.Instance.tween;
		manager.stopAllActionsByField(my_node, UTweenAction.Field.Scale);
		manager.stopAllActionsByField(my_node, UTweenAction.Field.Position);
		manager.stopAllActionsByTag(my_node, DefaultActionTag);
		
		if (myIso.sprite.sprite == state.texture) {
			changeTextureSimple(state);
			Vector3 rest_pos = Isometry.Isometric.IsoToScreen(myIso.Position);
			manager.runAction(my_node, UTweenAction.ScaleTo(0.2f, Vector2.one), DefaultActionTag);
			manager.runAction(my_node, UTweenAction.MoveTo(0.2f, new Vector2(rest_pos.x, rest_pos.y)), DefaultActionTag);
			return;
		}
		// Scales to (1.15, 0.95) over 0.3 s, swaps the sprite, then scales back over 0.2 s.
		float time = 0.2f;
		float dy = 0.95f;
		float dx = 1.15f;
		UTweenAction sizeAction = 		UTweenAction.
			ScaleTo(time * 1.5f, new Vector2(dx, dy)).
				then(UTweenAction.CallFunc(delegate() {
					changeTextureSimple(state);
				}
			)).
			then(UTweenAction.ScaleTo(time, Vector2.one));
		
		Vector3 my_pos = Isometry.Isometric.IsoToScreen(myIso.Position);
		float new_y = my_pos.y;
		if (myIso.sprite.sprite != null) {
			Bounds bounds = (myIso.sprite.sprite).bounds;
			// Raises by 10% of the sprite's height; a sprite 2 units tall (extents.y 1) rises 0.2
			// and then drops back over 0.2 s.
			new_y = my_pos.y + bounds.extents.y * 2 * 0.1f;
		}
		UTweenAction posAction = UTweenAction.MoveTo(time * 1.5f, new Vector2(my_pos.x, new_y)).
			then(UTweenAction.MoveTo(time, new Vector2(my_pos.x, my_pos.y)));

		manager.runAction(my_node, sizeAction, DefaultActionTag);
		manager.runAction(my_node, posAction, DefaultActionTag);
	}
	public void transitToState(MapSpriteStates.State state, bool animated) {
		if (animated) {
			changeTextureAnimated(state);
		} else {
			changeTextureSimple(state);
		}
	}
}
