/*
 * Describes one placed map object: sprite, flips, sorting and collider data, position and size,
 * optional click action, sprite states and animation, serialized to JSON under short keys. Its
 * parent group supplies the current state and the world, and state changes go through a switcher
 * from the world renderer. Once rendered, the object has either a live iso transform, driven by
 * show, hide and stop tweens, or a baked node, which receives only the tint.
 */
using UnityEngine;
using System.Collections.Generic;
using Isometry;

[System.Serializable]
public class SerObject : JSONSupport {

	/// <summary>
	/// The default-animation flag is always written. The custom category, sound and particle system
	/// are written and read only when set.
	/// </summary>
	public class ClickAction : JSONSupport {
		public bool defaultAnimationAction = false;
		public ClickActionCategory customAnimationAction = ClickActionCategory.None;
		public string clickSound = null;
		public string clickParticleSystem = null;

		override public JSONObject toJSON() {
			JSONObject res = new JSONObject();
			res.set("daa", defaultAnimationAction);
			if (customAnimationAction != ClickActionCategory.None) {
				res.set("caa", (int)customAnimationAction);
			}
			if (clickSound != null) {
				res.set("cs", clickSound);
			}
			if (clickParticleSystem != null) {
				res.set("cps", clickParticleSystem);
			}
			return res;
		}

		override public void fromJSON(JSONObject obj) {
			defaultAnimationAction = obj.getBool("daa");
			if (obj.hasKey("caa")) {
				customAnimationAction = (ClickActionCategory)obj.getInt("caa");
			}
			if (obj.hasKey("cs")) {
				clickSound = obj.getString("cs");
			}
			if (obj.hasKey("cps")) {
				clickParticleSystem = obj.getString("cps");
			}
		}
	}

	/// <summary>
	/// Tag passed to the tween manager so stopAnimations can cancel tagged actions on this object's
	/// node.
	/// </summary>
	private const int DefaultActionTag = 90600;

	public Vector3 sortingAnchor;
	public float sortingConstant;
	public bool hasCollider;
	public Vector2 colliderScale;

	public string spriteName = null;

	public Vector3 position;
	public Vector3 size;

	public ClickAction clickAction;
	public bool flipX = false;
	public bool flipY = false;

	public List<SerSpriteState> states = null;

	public IsoTransform objectTransform;
	public SerGroup parent;
	public Dictionary<string, SerSpriteState> statesDictionary;
	public MapSpriteStates statesSwitcher;
	public SerSpriteAnimation spriteAnimation;
	public MapSpriteAnimation spriteAnimationRenderer;

	public string id; 
	private EditingArrow _editArrow;

	/// <summary>
	/// Converted from the iso position on first read and cached; later changes to position don't
	/// update it.
	/// </summary>
	public Vector3 screenPosition {
		get { 
			if (!has_screen_point) {
				has_screen_point = true;
				_screenPosition = Isometry.Isometric.IsoToScreen(position);
			}
			return _screenPosition;
		}
	}
	private bool has_screen_point = false;
	private Vector3 _screenPosition;

	/// <summary>
	/// Copies data fields only. The click action, state list, state dictionary and animation are
	/// shared with the source. Runtime links such as transform, parent, baked node and tint stay at
	/// their defaults.
	/// </summary>
	public SerObject clone() {
		SerObject result = new SerObject();
		result.sortingAnchor = sortingAnchor;
		result.sortingConstant = sortingConstant;
		result.hasCollider = hasCollider;
		result.colliderScale = colliderScale;
		result.spriteName = spriteName;
		result.flipX = flipX;
		result.flipY = flipY;
		result.position = position;
		result.size = size;
		result.clickAction = clickAction;
		result.states = states;
		result.statesDictionary = statesDictionary;
		result.spriteAnimation = spriteAnimation;
		result.id = id;
		return result;
	}

	/// <summary>
	/// Uses the texture of the current state when this object defines that state; otherwise it
	/// falls back to the base sprite name, as it also does without a parent.
	/// </summary>
	public string getCurrentSpriteName() {
		string sid = getCurrentState();
		if (sid != null) {
			SerSpriteState st = getState(sid);
			if (st != null) {
				return st.stateTexture;
			}
		}
		return spriteName;
	}

	public string getCurrentState() {
		if (parent != null)
			return parent.getCurrentState();
		else
			return null;
	}

	/// <summary>
	/// Returns null for a null id, for an object without states, or for an id this object doesn't
	/// define.
	/// </summary>
	private SerSpriteState getState(string id) {
		if (id == null) return null;
		if (statesDictionary != null && statesDictionary.ContainsKey(id)) {
			return statesDictionary[id];
		}
		return null;
	}

	/// <summary>
	/// Unknown states are ignored, so one state id can be sent to every object in a group and only
	/// the objects that define it switch.
	/// </summary>
	public void transitToState(string id, bool animated) {
		SerSpriteState state = getState(id);
		if (state != null) {
			MapSpriteStates switcher = parent.world.worldRenderer.getStateSwitcher (this);
			if (switcher != null) {
				switcher.transitToState(state.getStateInfo(), animated);
			}
		}
	}

	public static JSONObject vector3ToJson(Vector3 vec) {
		JSONObject vec_js = new JSONObject();
		vec_js.set ("x", vec.x);
		vec_js.set("y", vec.y);
		vec_js.set("z", vec.z);
		return vec_js;
	}

	public static JSONObject vector2ToJson(Vector2 vec) {
		JSONObject vec_js = new JSONObject();
		vec_js.set ("x", vec.x);
		vec_js.set("y", vec.y);
		return vec_js;
	}

	public static Vector3 vector3FromJson(JSONObject obj) {
		return new Vector3(obj.getFloat("x"), obj.getFloat("y"), obj.getFloat("z"));
	}
	public static Vector2 vector2FromJson(JSONObject obj) {
		return new Vector2(obj.getFloat("x"), obj.getFloat("y"));
	}

	/// <summary>
	/// Collider scale is written only with a collider and read only when hc is true. States go out
	/// as an array and come back as both the list and an id-keyed dictionary.
	/// </summary>
	public override JSONObject toJSON() {
		JSONObject obj = new JSONObject();
		obj.set("sa", vector3ToJson(sortingAnchor));
		obj.set("sc", sortingConstant);
		obj.set("hc", hasCollider);
		if (hasCollider) {
			obj.set("cs", vector2ToJson(colliderScale));
		}
		if (spriteName != null) {
			obj.set("sn", spriteName);
		}
		if (flipX) {
			obj.set("fx", 1);
		}
		if (flipY) {
			obj.set("fy", 1);
		}
		obj.set("pos", vector3ToJson(position));
		obj.set("size", vector3ToJson(size));
		if (clickAction != null) {
			obj.set("_ca", clickAction.toJSON());
		}
		if (states != null) {
			obj.set("_s", JSONArray.toArray<SerSpriteState>(states));
		}
		if (id != null) {
			obj.set("i", id);
		}
		if (spriteAnimation != null) {
			obj.set("anim", spriteAnimation.toJSON());
		}
		return obj;
	}
	
	public override void fromJSON(JSONObject obj) {
		sortingAnchor = vector3FromJson(obj.getObject("sa"));
		sortingConstant = obj.getFloat("sc");
		hasCollider = obj.getBool("hc");
		if (hasCollider) {
			colliderScale = vector2FromJson(obj.getObject("cs"));
		}
		if (obj.hasKey("sn")) {
			spriteName = obj.getString("sn");
		}
		if (obj.hasKey("fx")) {
			flipX = true;
		}
		if (obj.hasKey("fy")) {
			flipY = true;
		}
		position = vector3FromJson(obj.getObject("pos"));
		size = vector3FromJson(obj.getObject("size"));
		if (obj.hasKey("_ca")) {
			clickAction = JSONObject.read<ClickAction>(obj.getObject("_ca"));
		}
		if (obj.hasKey("anim")) {
			spriteAnimation = JSONObject.read<SerSpriteAnimation>(obj.getObject("anim"));
		}
		// A repeated state id keeps the last entry. An empty list leaves the dictionary null, so
		// getState finds nothing.
		if (obj.hasKey("_s")) {
			states = JSONArray.read<SerSpriteState>(obj.getArray("_s"));
			if (states.Count > 0) {
				statesDictionary = new Dictionary<string, SerSpriteState>();
				foreach(SerSpriteState state in states) {
					statesDictionary[state.stateId] = state;
				}
			}
		}
		if (obj.hasKey("i")) {
			id = obj.getString("i");
		}
	}

	/// <summary>
	/// Cancels tagged, position and scale tweens on a live object; baked objects are skipped.
	/// make_normal also resets the scale to 1 and moves the node to the screen point of its iso
	/// position, keeping its z.
	/// </summary>
	public void stopAnimations(bool make_normal) {
		if (bakedNode == null && objectTransform != null && objectTransform.hasTweenNode()) {
			UTweenable object_node = objectTransform.tweenNode;
			UTweenManager tween_manager = Isometry.IsoSorting.Instance.tween;
			tween_manager.stopAllActionsByTag(object_node, DefaultActionTag);
			tween_manager.stopAllActionsByField(object_node, UTweenAction.Field.Position);
			tween_manager.stopAllActionsByField(object_node, UTweenAction.Field.Scale);
			if (make_normal) {
				object_node.setScale(Vector2.one);
				Vector3 iso_pos = Isometry.Isometric.IsoToScreen(objectTransform.Position);
				Vector3 cpos = object_node.transform.position;
				cpos.x = iso_pos.x;
				cpos.y = iso_pos.y;
				object_node.transform.position = cpos;
			}
		}
	}

	/// <summary>
	/// Squashes the node's height to zero over 0.5 seconds with an ease-in, then deactivates the
	/// node.
	/// </summary>
	public void hideAnimation() {
		if (bakedNode == null && objectTransform != null) {
			UTweenable object_node = objectTransform.tweenNode;
			UTweenManager tween_manager = Isometry.IsoSorting.Instance.tween;

			float anim_time = 0.5f; // время анимации 500 ms
			float y_scale_to = 0.0f; 

			UTweenAction action = UTweenAction.Ease(Easing.EaseIn2, UTweenAction.ScaleTo(anim_time, new Vector2(1f, y_scale_to)))
				.then(UTweenAction.CallFunc(() => object_node.gameObject.SetActive(false)));

			tween_manager.runAction(object_node, action);
		}
	}
	/// <summary>
	/// Activates the node and grows it to full height over 1.2 seconds with an overshooting ease.
	/// Without redraw, it first collapses to zero height, so the growth starts from flat.
	/// </summary>
	public void showAnimation(bool redraw = false) {
		if (bakedNode == null && objectTransform != null) {
			UTweenable object_node = objectTransform.tweenNode;
			UTweenManager tween_manager = Isometry.IsoSorting.Instance.tween;
			
			float anim_time = 1.2f;
			float y_scale_to = 1.0f; 
			object_node.gameObject.SetActive(true);
			if (!redraw)
				object_node.setScale(new Vector2(1f, 0f));
			UTweenAction action = UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(anim_time, new Vector2(1, y_scale_to)));
			tween_manager.runAction(object_node, action);
		}
	}

	/// <summary>
	/// Created once per object and placed 0.8 of the transform's height above its position. It
	/// needs a parent with a world and a live transform.
	/// </summary>
	public void createEditingArrow() {
		if (_editArrow == null) {
			_editArrow = parent.world.worldRenderer.createEditingArrow();
			IsoTransform isotran = objectTransform;
			Vector3 isotran_size = isotran.Size;
			_editArrow.transform.position = Isometry.Isometric.IsoToScreen(isotran.Position + Vector3.up * isotran_size.y * 0.8f);
		}
	}

	public void removeEditingArrow() {
		if (_editArrow != null) {
			GameObject.Destroy(_editArrow.gameObject);
			_editArrow = null;
		}
	}

	/// <summary>
	/// Black is a dark grey tint on the sprite color; white restores the sprite's own colors.
	/// </summary>
	private Color getBlackColor(bool is_black) {
		if (is_black) {
			return new Color32(80,80,80, 255);
		} else {
			return Color.white;
		}
	}

	public bool is_black = false;

	private void setSpriteColor(SpriteRenderer ren, bool is_black) {
		if (ren != null) {
			ren.color = getBlackColor(is_black);
		}
	}

	/// <summary>
	/// Acts only on a change. A live sprite takes the color first, otherwise the baked node does;
	/// the flag is stored even when neither exists.
	/// </summary>
	public void setBlack(bool is_black) {
		if (this.is_black != is_black) {
			this.is_black = is_black;
			if (objectTransform != null) {
				setSpriteColor(objectTransform.sprite, is_black);
			} else if (bakedNode != null) {
				bakedNode.SetColor(getBlackColor(is_black));
			}
		}
	}

	public IsoBacking.BackingNode bakedNode = null;
}
