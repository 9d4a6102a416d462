/*
 * Turns a copy of the loaded world into Unity objects. drawAllWorld clones the holder's world and
 * applies group states from completed tasks. It then builds group and sprite GameObjects, or
 * passes baked groups to the baker, and shows timers, camera borders and the current day. A group
 * or object that is missing a parent draws the parent first, and getStateGroup draws a group on
 * lookup. destroyWorld tears this down so drawAllWorld can run again. While the component is
 * enabled, new days arrive through the task manager's signal.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldRenderer : MonoBehaviour {
	/// <summary>
	/// Stops drawAllWorld from drawing twice; only destroyWorld clears it.
	/// </summary>
	private bool drawn = false;
	public SerWorld world;
	
	public TasksActionViewer actionViewer;
	public GameObject prefabBuildingTimer;
	public GameObject prefabEditingArrow;
	public UIPanel worldUIRoot;
	public IsoInput input;
	public IsoBacking baker;

	private WorldHerosController _heroesController;
	
	/// <summary>
	/// Does nothing if the world is already drawn or the holder has no world loaded yet.
	/// </summary>
	public void drawAllWorld(List<CompletedTask> tasks) {
		if (drawn) {
			return;
		}
		SerWorld world = WorldHolder.Instance.world;
		if (world != null) {
			world = world.clone();
			drawWorld(world, tasks);
			// Runs after drawing, so the hero controller sees the finished world; the property
			// creates the controller if it is missing.
			heroesController.initMainHero();
			drawn = true;
		}
	}
	public void destroyWorld() {
		if (drawn) {
			// Releases camera follow before the world objects it may follow are destroyed.
			input.followTransform(null);
			
			Destroy(world.root.groupTransform.gameObject);
			drawn = false;
			world = null;
			
			baker.Destroy();
			NGUITools.DestroyChildren(worldUIRoot.transform);
		}
		// Heroes are destroyed even when no world is drawn.
		destroyHeroes();
	}
	public void destroyCompletely() {
		Destroy(input.gameObject);
		Destroy(worldUIRoot.gameObject);
		Destroy(gameObject);
		destroyHeroes();
	}
	
	private void destroyHeroes() {
		if (_heroesController != null) {
			_heroesController.destroy();
			_heroesController = null;
		}
	}
	/// <summary>
	/// Creates and inits the controller on first access; destroyHeroes clears it so the next access
	/// builds a fresh one.
	/// </summary>
	public WorldHerosController heroesController {
		get {
			if(_heroesController == null) {
				_heroesController = new WorldHerosController(this);
				_heroesController.init();
			}
			return _heroesController;
		}
	}


	/// <summary>
	/// Counters for the generated names "group_N" and "iso_N", reset on each draw; day_id is reset to
	/// -1 with them so the first setDayId with any other value always applies.
	/// </summary>
	private int group_id = 0;
	private int day_id = -1;
	private int object_id = 0;
	private void drawWorld(SerWorld in_world, List<CompletedTask> tasks) {
		group_id = 0;
		object_id = 0;
		day_id = -1;
		
		world = in_world;
		world.worldTransform = this.transform;
		world.worldRenderer = this;
		
		// State comes from the completed tasks; only groups that have an entry get a currentState
		// here.
		world.worldState = WorldHolder.Instance.getWorldState(tasks);
		world.heroSpawningPoints = WorldHolder.Instance.getHeroSpawningPoints(tasks);
		foreach(KeyValuePair<string, SerGroup> entry in world.stateGroups) {
			string state_id = entry.Key;
			SerGroup group = entry.Value;
			if (world.worldState.ContainsKey(state_id)) {
				group.currentState = world.worldState[state_id];
			}
		}
		drawGroup(world.root, false);
		// Baking runs once the whole tree is drawn, after drawBakedGroup has queued every baked
		// object.
		bakeWorld();
		
		// Timers come after drawing; showTimer goes through getStateGroup, which draws the group
		// if needed.
		Dictionary<string, TimerInfo> timers = WorldHolder.Instance.getTimerGroups(tasks);
		foreach(KeyValuePair<string, TimerInfo> entry in timers) {
			showTimer(entry.Key, entry.Value);
		}

		input.setCameraBorders(world.cameraBorder);
		setDayId(TaskManager.Instance.getCurrentDayId());
	}

	private void bakeWorld() {
		baker.finishBaking();
	}
	
	/// <summary>
	/// Acts only when a world is drawn and the day changes, and pushes it to every group under the
	/// root and to the input.
	/// </summary>
	public void setDayId(int day_id) {
		
		if (world != null && this.day_id != day_id) {
			this.day_id = day_id;
			
			world.root.setDayId(this.day_id);
			
			input.setDay(this.day_id);
		}
	}
	public void showTimer(string group_id, TimerInfo info) {
		SerGroup group = world.worldRenderer.getStateGroup(group_id);
		if (group != null) {
			group.showTimer(info);
		}
	}

	/// <summary>
	/// isBakedDrawn makes a second call a no-op; every nested object goes to the baker and no
	/// GameObject is made for it.
	/// </summary>
	private void drawBakedGroup(SerGroup group) {
		if (group.isBakedDrawn) {
			return;
		}
		group.isBakedDrawn = true;
		foreach(SerGroup child in group.childGroups) {
			drawBakedGroup(child);
		}
		foreach(SerObject iso in group.childObjects) {
			baker.bakeIsoObject(iso);
		}
	}
	/// <summary>
	/// Checks run in order: baked groups go to the baker; groups already built only get
	/// ensureVisible; conditional groups stop when the parent's state is not in visibleInStates (a
	/// null state passes). Otherwise a GameObject is built, children are drawn unanimated, and only
	/// this group gets the animated flag. For example, visibleInStates {"built"} with the parent
	/// state "ruined" creates nothing.
	/// </summary>
	public void drawGroup(SerGroup group, bool animated = false) {
		if (group.bakeGroup) {
			drawBakedGroup(group);
			return;
		}
		if (group.groupTransform != null) {
			group.ensureVisible(animated, true);
			return;
		}
		if (group.isConditionalGroup) {
			string my_state = group.parent.currentState;
			if (my_state != null && !group.visibleInStates.ContainsKey(my_state)) {
				return;
			}
		}
		// Builds the parent first so this group has a transform to attach to.
		if (group.parentTransform == null) {
			drawGroup(group.parent, animated);
		}
		Transform parentTransform = group.parentTransform;
		GameObject go = new GameObject();
		if (group.statesGroupId != null) {
			go.name = group.statesGroupId;
		} else {
			// Only groups without a state id get a numbered name.
			go.name = "group_" + group_id;
			++group_id;
		}
		
		Transform newNode = go.transform;
		newNode.position = Vector3.zero;
		newNode.parent = parentTransform;
		group.groupTransform = newNode;
		
		foreach(SerGroup child in group.childGroups) {
			drawGroup(child, false);
		}
		foreach(SerObject iso in group.childObjects) {
			drawObject(iso);
		}

		group.ensureVisible(animated, false);
	}
	/// <summary>
	/// Adds MapSpriteStates on first request; returns null if the object has no transform yet and
	/// no switcher.
	/// </summary>
	public MapSpriteStates getStateSwitcher(SerObject obj) {
		if (obj.statesSwitcher == null && obj.objectTransform != null) {
			obj.statesSwitcher = NGUITools.AddMissingComponent<MapSpriteStates>(obj.objectTransform.gameObject);
			obj.statesSwitcher.spriteAnimation = obj.spriteAnimationRenderer;
		}
		return obj.statesSwitcher;
	}

	private void drawObject(SerObject iso) {
		// Skips objects already built or already handed to the baker.
		if (iso.objectTransform != null || iso.bakedNode != null) {
			return;
		}
		if (iso.parent.groupTransform == null) {
			drawGroup(iso.parent, false);
		}
		Transform parentTransform = iso.parent.groupTransform;
		GameObject go = new GameObject();
        go.name = "iso_" + object_id;
        object_id++;
        Transform newNode = go.transform;
		newNode.parent = parentTransform;
		
		// Sorting and collider settings are set before Position and Size, and updateCollider runs
		// only after both are set.
		Isometry.IsoTransform isoTransform = go.gameObject.AddComponent<Isometry.IsoTransform>();
		isoTransform.sortingAnchor = iso.sortingAnchor;
		isoTransform.sortingConstant = iso.sortingConstant;
		isoTransform.colliderScale = iso.colliderScale;
		isoTransform.hasCollider = iso.hasCollider;
		
		SpriteRenderer render = go.AddComponent<SpriteRenderer>();
		render.sprite = MapConfig.Instance.mapSprites.getValue(iso.getCurrentSpriteName());
		if (iso.flipX) {
			render.flipX = true;
		}
		if (iso.flipY) {
			render.flipY = true;
		}
		isoTransform.sprite = render;
		
		isoTransform.Position = iso.position;
		isoTransform.Size = iso.size;
		if (isoTransform.hasCollider) {
			isoTransform.updateCollider();
		}
		
		iso.objectTransform = isoTransform;
		
		// Only clickable objects get input: a click goes to the hero controller, a long click
		// opens the variation change, a touch start shows the editing arrow and a touch end
		// removes it.
		if (iso.clickAction != null) {
			ClickAction action = go.AddComponent<ClickAction>();
			action.defaultAnimationAction = iso.clickAction.defaultAnimationAction;
			action.customAnimationAction = iso.clickAction.customAnimationAction;
			action.clickSound.ID = iso.clickAction.clickSound;
			action.clickParticleSystem.ID = iso.clickAction.clickParticleSystem;
			action.clickHandler = new ClickAction.CustomActionHandler(heroesController.onObjectClick);
			action.myObj = iso;
			
			isoTransform.longClickHandler = delegate(Isometry.IsoTransform clicked_tr) {
				return onLongClick(iso, clicked_tr);
			};
			
			isoTransform.touchStartHandler = delegate(Isometry.IsoTransform clicked_tr) {
				return onTouchStart(iso, clicked_tr);
			};
			isoTransform.touchEndHandler = delegate(Isometry.IsoTransform clicked_tr) {
				return onTouchEnd(iso, clicked_tr);
			};
		}
		
		// Added after the SpriteRenderer, because MapSpriteAnimation finds the renderer in its
		// Start and disables itself without one.
		if (iso.spriteAnimation != null) {
			iso.spriteAnimationRenderer = isoTransform.gameObject.AddComponent<MapSpriteAnimation>();
			
			iso.spriteAnimationRenderer.FPS = iso.spriteAnimation.FPS;
			iso.spriteAnimationRenderer.visibleInStates = iso.spriteAnimation.states;
			iso.spriteAnimationRenderer.sprites = iso.spriteAnimation.getSpritesList();
			string state_id = iso.getCurrentState();
			if (state_id != null) {
				iso.spriteAnimationRenderer.setState(state_id);
			}
		}
	}

	/// <summary>
	/// Returns true only when the object has a variation task, so the touch counts as handled.
	/// </summary>
	private bool onLongClick(SerObject obj, Isometry.IsoTransform tr) {
		SerTask task = TaskManager.Instance.getChangeVariationTask(obj);
		if (task != null) {
			actionViewer.showChangeVariationForTask(task, delegate {});
			return true;
		}
		return false;
	}
	private bool onTouchStart(SerObject obj, Isometry.IsoTransform tr) {
		SerTask task = TaskManager.Instance.getChangeVariationTask(obj);
		if (task != null) {
			obj.createEditingArrow();
			return true;
		}
		return false;
	}
	/// <summary>
	/// Always removes the arrow and always returns false.
	/// </summary>
	private bool onTouchEnd(SerObject obj, Isometry.IsoTransform tr) {
		obj.removeEditingArrow();
		return false;
	}
	/// <summary>
	/// Timers and arrows are children of worldUIRoot, so DestroyChildren in destroyWorld removes
	/// them.
	/// </summary>
	public BuildingTimer createTimer() {
		GameObject newChild = NGUITools.AddChild(worldUIRoot.gameObject, prefabBuildingTimer);
		return newChild.GetComponent<BuildingTimer>();
	}
	public EditingArrow createEditingArrow() {
		GameObject newChild = NGUITools.AddChild(worldUIRoot.gameObject, prefabEditingArrow);
		return newChild.GetComponent<EditingArrow>();
	}
	
	public SerObject getIsoById(string id) {
		return getIsoInfoById(id);
	}
	
	public SerObject getIsoInfoById(string id) {
		if (world.idObjects.ContainsKey(id)) {
			return world.idObjects[id];
		}
		return null;
	}
	
	/// <summary>
	/// Looking up a group also draws it, unanimated; unknown ids return null and draw nothing.
	/// </summary>
	public SerGroup getStateGroup(string id) {
		if (world.stateGroups.ContainsKey(id)) {
			SerGroup group = world.stateGroups[id];
			drawGroup(group, false);
			return group;
		}
		return null;
	}

	
	/// <summary>
	/// Listens to the signal only while enabled, so a disabled renderer ignores day changes.
	/// </summary>
	private void OnEnable() {
		TaskManager.Instance.signalOnNewDay.AddListener(setDayId);
	}
	private void OnDisable() {
		TaskManager.Instance.signalOnNewDay.RemoveListener(setDayId);
	}
}
