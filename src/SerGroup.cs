/*
 * Holds one node of a serialized map tree: child groups and objects, per-day rules and state
 * behavior, read from and written to JSON under short keys. After children are loaded or cloned,
 * rebuildReferences links them to this group. It also gathers stateful, identified and clickable
 * members into lists that transitions and center calculation walk. The current state lives on the
 * nearest ancestor with a states group id.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerGroup : JSONSupport {
	public string statesGroupId;
	public Transform groupTransform;
	public SerGroup parent;
	public SerWorld parentWorld;
	public List<SerObject> stateObjects;
	public List<SerGroup> stateGroups;
	public List<SerObject> idObjects;
	public List<SerObject> clickActionObjects;
	public bool isConditionalGroup;
	public Dictionary<string, MapVisibilityFolderStyle> visibleInStates;
	public Dictionary<string, string> stateIcons;
	public bool bakeGroup;
	public bool isBakedDrawn;
	public int blackUntilDay;
	public int hideOnDay;
	private bool is_black;
	private BuildingTimer _timer;
	public List<SerGroup> childGroups = new List<SerGroup>();
	public List<SerObject> childObjects = new List<SerObject>();
	public string currentState = "default";

	/// <summary>
	/// Averages the positions of stateful objects and the nonzero centers of stateful subgroups,
	/// e.g. objects at (1,0,0) and (3,0,0) give (2,0,0). Plain child objects count only when that
	/// sum is still zero. With nothing counted, the result stays zero.
	/// </summary>
	public Vector3 getGroupCenter() {
		Vector3 center = Vector3.zero;
		int count = 0;
		if (stateObjects != null) {
			foreach (SerObject obj in stateObjects) {
				count++;
				center += obj.position;
			}
		}
		if (stateGroups != null) {
			foreach (SerGroup group in stateGroups) {
				Vector3 group_center = group.getGroupCenter();
				if (group_center != Vector3.zero) {
					count++;
					center += group_center;
				}
			}
		}
		if (center == Vector3.zero && childObjects != null) {
			foreach (SerObject obj in childObjects) {
				count++;
				center += obj.position;
			}
		}
		if (count != 0) {
			center /= count;
		}
		return center;
	}

	/// <summary>
	/// Returns the state of the nearest group up the chain that has a states group id, or null if
	/// none does.
	/// </summary>
	public string getCurrentState() {
		if (statesGroupId != null) {
			return currentState;
		} else if (parent != null) {
			return parent.getCurrentState();
		} else {
			return null;
		}
	}

	public string getStateIconSprite(string id) {
		if (stateIcons != null && stateIcons.ContainsKey(id)) {
			return stateIcons[id];
		}
		return null;
	}

	/// <summary>
	/// Found through the parent chain on first use and then cached; a root group needs parentWorld
	/// set beforehand.
	/// </summary>
	public SerWorld world {
		get {
			if (parentWorld == null) {
				parentWorld = parent.world;
			}
			return parentWorld;
		}
	}

	public Transform parentTransform {
		get {
			if (parent != null)
				return parent.groupTransform;
			return parentWorld.worldTransform;
		}
	}

	
	public static JSONArray saveJSONDictionary(Dictionary<string, string> dic) {
		JSONArray res = new JSONArray();
		foreach (KeyValuePair<string, string> p in dic) {
			List<object> pair = new List<object>();
			pair.Add(p.Key);
			pair.Add(p.Value);
			res.root.Add(pair);
		}
		return res;
	}

	/// <summary>
	/// Reads the [key, value] pairs written by saveJSONDictionary. Pairs with fewer than two
	/// elements are skipped, and a repeated key keeps the last value.
	/// </summary>
	public static Dictionary<string, string> readJSONDictionary(JSONArray arr) {
		Dictionary<string, string> dic = new Dictionary<string, string>();
		for (int i=0; i<arr.Count; i++) {
			JSONArray pair = arr.getArray(i);
			if (pair.Count >= 2) {
				dic[pair.getString(0)] = pair.getString(1);
			}
		}
		return dic;
	}

	/// <summary>
	/// Flags and day rules are written only when set or positive, so their absence reads back as
	/// off or zero. Visibility goes out as [state, style number] pairs.
	/// </summary>
	public override JSONObject toJSON() {
		JSONObject res = new JSONObject();
		res.set<SerGroup>("g", childGroups);
		res.set<SerObject>("o", childObjects);
		if (bakeGroup)
			res.set("b", 1);
		if (hideOnDay > 0)
			res.set("hod", hideOnDay);
		if (blackUntilDay > 0)
			res.set("bud", blackUntilDay);


		if (statesGroupId != null) {
			res.set("sgi", statesGroupId);
		}
		if (stateIcons != null) {
			res.set("si", saveJSONDictionary(stateIcons));
		}
		if (isConditionalGroup && visibleInStates != null && visibleInStates.Count > 0) {
			JSONArray statesArr = new JSONArray();
			foreach (KeyValuePair<string, MapVisibilityFolderStyle> kpair in visibleInStates) {
				List<object> pair = new List<object>(); 
				pair.Add(kpair.Key);
				pair.Add((int)kpair.Value);
				statesArr.root.Add(pair);
			}
			res.set("vis", statesArr);
		}
		return res;
	}

	/// <summary>
	/// Deep-copies child groups and objects but shares the icon and visibility dictionaries with
	/// the source. The transform, world and timer are not copied; rebuildReferences relinks the new
	/// children to the copy.
	/// </summary>
	public SerGroup clone() {
		SerGroup result = new SerGroup();
		foreach(SerGroup group in childGroups) {
			result.childGroups.Add(group.clone());
		}
		foreach(SerObject obj in childObjects) {
			result.childObjects.Add(obj.clone());
		}
		result.statesGroupId = statesGroupId;
		result.isConditionalGroup = isConditionalGroup;
		result.stateIcons = stateIcons;
		result.visibleInStates =  visibleInStates;
		result.blackUntilDay = blackUntilDay;
		result.hideOnDay = hideOnDay;
		result.bakeGroup = bakeGroup;
		result.rebuildReferences();
		return result;
	}



	/// <summary>
	/// Sets each child's parent and merges the children's collected lists into this group's, so
	/// stateful, identified and clickable members from the whole subtree end up here. A child group
	/// itself joins stateGroups when it has a states group id or is conditional.
	/// </summary>
	private void rebuildReferences() {
		foreach(SerGroup group in childGroups) {
			group.parent = this;
			if (group.stateGroups != null && group.stateGroups.Count > 0) {
				if (stateGroups == null)
					stateGroups = new List<SerGroup>();
				stateGroups.AddRange(group.stateGroups);
			}
			if (group.statesGroupId != null || group.isConditionalGroup) {
				if (stateGroups == null)
					stateGroups = new List<SerGroup>();
				stateGroups.Add(group);
			}
			if (group.idObjects != null && group.idObjects.Count > 0) {
				if (idObjects == null)
					idObjects = new List<SerObject>();
				idObjects.AddRange(group.idObjects);
			}
			if (group.clickActionObjects != null && group.clickActionObjects.Count > 0) {
				if (clickActionObjects == null)
					clickActionObjects = new List<SerObject>();
				clickActionObjects.AddRange(group.clickActionObjects);
			}
		}
		foreach(SerObject obj in childObjects) {
			obj.parent = this;
			if (obj.states != null) {
				if (stateObjects == null)
					stateObjects = new List<SerObject>();
				stateObjects.Add(obj);
			}
			if (obj.id != null) {
				if (idObjects == null)
					idObjects = new List<SerObject>();
				idObjects.Add(obj);
			}
			if (obj.clickAction != null) {
				if (clickActionObjects == null)
					clickActionObjects = new List<SerObject>();
				clickActionObjects.Add(obj);
			}
		}
	}

	public override void fromJSON(JSONObject obj) {
		// rebuildReferences uses only child fields, so this group's own keys can be read after it.
		childGroups = JSONArray.read<SerGroup>(obj.getArray("g"));
		childObjects = JSONArray.read<SerObject>(obj.getArray("o"));
		rebuildReferences();
		if (obj.hasKey("b")) {
			bakeGroup = true;
		}
		if (obj.hasKey("sgi")) {
			statesGroupId = obj.getString("sgi");
		}
		if (obj.hasKey("si")) {
			stateIcons = readJSONDictionary(obj.getArray("si"));
		}
		// A visibility list makes the group conditional even when the list is empty.
		if (obj.hasKey("vis")) {
			isConditionalGroup = true;
			visibleInStates = new Dictionary<string, MapVisibilityFolderStyle>();
			JSONArray statesArr = obj.getArray("vis");
			for (int i=0; i<statesArr.Count; i++) {
				JSONArray pair = statesArr.getArray(i);
				string key = pair.getString(0);
				MapVisibilityFolderStyle val = (MapVisibilityFolderStyle)pair.getInt(1);
				visibleInStates[key] = val;
			}
		}
		if (obj.hasKey("hod")) {
			hideOnDay = obj.getInt("hod");
		}
		if (obj.hasKey("bud")) {
			blackUntilDay = obj.getInt("bud");
		}
	}

	/// <summary>
	/// A conditional group is drawn when the state is in its visibility map and hidden otherwise.
	/// Then each stateful object and each collected subgroup receives the same state.
	/// </summary>
	private void performTransition(string state_id, bool animated) {
		if (isConditionalGroup) {
			if (visibleInStates.ContainsKey(state_id)) {
				world.worldRenderer.drawGroup(this, animated);
			} else {
				hideGroup(animated);
			}
		}
		if (stateObjects != null) {
			foreach(SerObject obj in stateObjects) {
				obj.transitToState(state_id, animated);
			}
		}
		if (stateGroups != null) {
			foreach(SerGroup group in stateGroups) {
				group.performTransition(state_id, animated);
			}
		}
	}

	private void delayTime(float time, CallbackVoid callback) {
		if (time > 0)
			EachSecond.waitSeconds(time, callback);
		else
			callback();
	}

	/// <summary>
	/// A repeat of the current state is ignored, so transitions don't replay. Groups start in the
	/// "default" state.
	/// </summary>
	public void transitToState(string state_id, bool animated) {
		// устанавливаем текущее состояние и пробрасываем событие о переключении состояния в стейтах
		if (currentState != state_id) {
			currentState = state_id;
			performTransition(state_id, animated);
		}
	}


	private void stopAnimations(bool make_normal) {
		foreach(SerGroup group in childGroups) {
			group.stopAnimations(make_normal);
		}
		foreach(SerObject obj in childObjects) {
			obj.stopAnimations(make_normal);
		}
	}

	private void hideAnimation() {
		foreach(SerGroup group in childGroups) {
			group.hideAnimation();
		}
		foreach(SerObject obj in childObjects) {
			obj.hideAnimation();
		}
	}
	private void showAnimation(bool redraw = false) {
		foreach(SerGroup group in childGroups) {
			group.showAnimation(redraw);
		}
		foreach(SerObject obj in childObjects) {
			obj.showAnimation(redraw);
		}
	}


	/// <summary>
	/// When animated, tweens stop in place and the objects shrink away. Otherwise, tweens stop with
	/// a reset and the group object is deactivated. Nothing happens before the group has a
	/// transform.
	/// </summary>
	public void hideGroup(bool animated) {
		if (groupTransform != null) {
			if (animated) {
				stopAnimations(false);
				hideAnimation ();
			} else {
				stopAnimations(true);
				groupTransform.gameObject.SetActive(false);
			}
		}
		
	}

	/// <summary>
	/// The group is activated before tweens start. redraw_mode lets showAnimation grow objects from
	/// their current scale instead of from zero height.
	/// </summary>
	public void ensureVisible(bool animated, bool redraw_mode) {
		if (groupTransform != null) {
			if (!animated) {
				stopAnimations(true);
				groupTransform.gameObject.SetActive(true);
			} else {
				groupTransform.gameObject.SetActive(true);
				stopAnimations(false);
				showAnimation(redraw_mode);
			}
		}
	}

	/// <summary>
	/// Searches this group's own objects before any child group. With only_visible, only objects
	/// that have a live transform count.
	/// </summary>
	public SerObject getFirstObject(bool only_visible) {
		foreach(SerObject obj in childObjects) {
			if (obj.objectTransform != null || !only_visible) {
				return obj;
			}
		}
		foreach(SerGroup group in childGroups) {
			SerObject first = group.getFirstObject(only_visible);
			if (first != null) {
				return first;
			}
		}
		return null;
	}

	private string getTimerIsoId(SerTask task) {
		foreach(SerTaskAction action in task.actions) {
			if (action.type == TaskActionType.ChangeStateWithTimer) {
				return action.isoId;
			}
		}
		return null;
	}

	/// <summary>
	/// Created once and kept until hideTimer. It sits over the first visible object, or any object,
	/// unless the task's timed state change names an iso object that can be found. The anchor is
	/// 0.8 of the object's height up: position (2,0,3) with height 5 gives (2,4,3) before screen
	/// conversion.
	/// </summary>
	public BuildingTimer getTimer(SerTask task) {
		if (_timer == null) {
			_timer = world.worldRenderer.createTimer();
			SerObject obj = getFirstObject(true);
			if (obj == null)
				obj = getFirstObject(false);
			string iso_id = getTimerIsoId(task);
			if (iso_id != null) {
				SerObject iso_obj = world.worldRenderer.getIsoById(iso_id);
				if (iso_obj != null)
					obj = iso_obj;
			}
			Vector3 obj_size = obj.size;
			_timer.transform.position = Isometry.Isometric.IsoToScreen(obj.position + Vector3.up * obj_size.y * 0.8f);
		}
		return _timer;
	}

	public void showTimer(TimerInfo info) {
		BuildingTimer timer = getTimer(info.task);
		timer.init(info);
	}

	public void hideTimer() {
		if (_timer != null) {
			_timer.hideTimer();
			_timer = null;
		}
	}

	private void setGroupBlack(bool is_black) {
		if (this.is_black != is_black) {
			this.is_black = is_black;
			foreach(SerGroup group in childGroups) {
				group.setGroupBlack(is_black);
			}
			foreach(SerObject obj in childObjects) {
				obj.setBlack(is_black);
			}
		}
	}

	/// <summary>
	/// A zero rule is off. With blackUntilDay 5, the group is tinted before day 5 and normal from
	/// day 5. With hideOnDay 4, it is hidden from day 4 and drawn before that. Child groups then
	/// get the same day.
	/// </summary>
	public void setDayId(int day_id) {
		if (blackUntilDay != 0) {
			if (blackUntilDay > day_id)
				setGroupBlack(true);
			else
				setGroupBlack(false);
		}
		if (hideOnDay != 0) {
			if (hideOnDay <= day_id)
				hideGroup(false);
			else
				world.worldRenderer.drawGroup(this, false);
		}
		foreach(SerGroup group in childGroups) {
			group.setDayId(day_id);
		}
	}
}
