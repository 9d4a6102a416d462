/*
 * Puts the heroes into a drawn world and keeps them alive. Each hero comes from MapConfig's heroes
 * prefabs and stands at its spawning point (an object id from the tasks data). A tapped object
 * goes to a free hero that reacts to its category, or else to the main hero. An idle hero now and
 * then runs one of its own idle actions, unless heroes are turned off (tutorials) or paused (a
 * task is playing); pausing also stops what the heroes are doing.
 */
using UnityEngine;
using System.Collections.Generic;
using Isometry;

public class WorldHerosController {
	public static bool isTurnedOff = false;

	private const string MainHeroId = "zookeeper";
	private const int MinIdleSeconds = 5;
	private const int MaxIdleSeconds = 15;

	private WorldRenderer _renderer;
	private Dictionary<string, Hero3D> _heroes = new Dictionary<string, Hero3D>();
	private Dictionary<Hero3D, int> _idleSeconds = new Dictionary<Hero3D, int>();
	private bool _spawned = false;
	private bool _paused = false;

	public WorldHerosController(WorldRenderer renderer) {
		_renderer = renderer;
	}

	public void init() {
		spawnHeroes();
		EachSecond.Instance.signalEachSecond.AddListener(onEachSecond);
	}

	/// <summary>
	/// Called when the world is drawn: the main hero appears and may greet the player.
	/// </summary>
	public void initMainHero() {
		spawnHeroes();
		Hero3D hero = getHero(MainHeroId);
		if (hero != null) {
			hero.onAppear();
		}
	}

	public void destroy() {
		EachSecond.Instance.signalEachSecond.RemoveListener(onEachSecond);
		foreach (Hero3D hero in _heroes.Values) {
			if (hero != null) {
				Object.Destroy(hero.gameObject);
			}
		}
		_heroes.Clear();
		_idleSeconds.Clear();
	}

	/// <summary>
	/// A hidden hero is shown again when it is asked for.
	/// </summary>
	public Hero3D getHero(string hero_id) {
		Hero3D hero;
		if (hero_id == null || !_heroes.TryGetValue(hero_id, out hero) || hero == null) {
			return null;
		}
		if (!hero.gameObject.activeInHierarchy) {
			hero.gameObject.SetActive(true);
		}
		return hero;
	}

	public void hideHero(string hero_id) {
		Hero3D hero;
		if (hero_id != null && _heroes.TryGetValue(hero_id, out hero) && hero != null) {
			hero.stopHeroAction();
			hero.gameObject.SetActive(false);
		}
	}

	public void pauseHeroesAnimations() {
		_paused = true;
		foreach (Hero3D hero in _heroes.Values) {
			if (hero != null && hero.gameObject.activeInHierarchy) {
				hero.stopHeroAction();
			}
		}
	}

	public void resumeHeroesAnimations() {
		_paused = false;
	}

	public void onObjectClick(IsoTransform tr, ClickActionCategory category) {
		if (isTurnedOff || _paused) {
			return;
		}
		Hero3D chosen = null;
		foreach (Hero3D hero in _heroes.Values) {
			if (isFree(hero) && hero.canReactToAction(category)) {
				chosen = hero;
				break;
			}
		}
		if (chosen == null) {
			Hero3D main_hero;
			if (_heroes.TryGetValue(MainHeroId, out main_hero) && isFree(main_hero)) {
				chosen = main_hero;
			}
		}
		if (chosen != null) {
			chosen.onWorldObjectClick(tr, category, null);
		}
	}

	private bool isFree(Hero3D hero) {
		return hero != null && hero.gameObject.activeInHierarchy && !hero.isBusy();
	}

	private void onEachSecond() {
		if (isTurnedOff || _paused) {
			return;
		}
		foreach (Hero3D hero in new List<Hero3D>(_heroes.Values)) {
			if (!isFree(hero)) {
				continue;
			}
			int left;
			if (!_idleSeconds.TryGetValue(hero, out left)) {
				left = Random.Range(MinIdleSeconds, MaxIdleSeconds);
			}
			left--;
			if (left <= 0) {
				left = Random.Range(MinIdleSeconds, MaxIdleSeconds);
				List<ClickActionCategory> actions = hero.getSelfPerformingActions();
				if (actions.Count > 0) {
					hero.onSelfAction(actions[Random.Range(0, actions.Count)], null);
				}
			}
			_idleSeconds[hero] = left;
		}
	}

	/// <summary>
	/// Runs once, when the renderer has a world; heroes without a prefab or spawning point are
	/// left out.
	/// </summary>
	private void spawnHeroes() {
		SerWorld world = _renderer.world;
		if (_spawned || world == null || world.heroSpawningPoints == null || MapConfig.Instance == null) {
			return;
		}
		_spawned = true;
		Dictionary<string, GameObject> prefabs = MapConfig.Instance.heroes.dictionary;
		foreach (KeyValuePair<string, string> entry in world.heroSpawningPoints) {
			GameObject prefab;
			SerObject point = _renderer.getIsoById(entry.Value);
			if (!prefabs.TryGetValue(entry.Key, out prefab) || prefab == null || point == null) {
				Debug.LogWarning("Hero can't be placed " + entry.Key + " at " + entry.Value);
				continue;
			}
			GameObject go = NGUITools.AddChild(_renderer.gameObject, prefab);
			go.name = entry.Key;
			Hero3D hero = go.GetComponent<Hero3D>();
			if (hero == null) {
				Debug.LogWarning("Hero prefab without Hero3D " + entry.Key);
				Object.Destroy(go);
				continue;
			}
			HeroWalkController walker = hero.walkContorller;
			if (walker.isoTr == null) {
				walker.isoTr = NGUITools.AddMissingComponent<IsoTransform>(go);
			}
			walker.setGraph(world.graph);
			walker.input = _renderer.input;
			walker.isoTr.Position = point.position;
			_heroes[entry.Key] = hero;
		}
	}
}
