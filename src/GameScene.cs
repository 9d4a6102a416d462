/*
 * Base for UI scenes loaded additively, with at most one active scene at a time. openScene and
 * openSceneAsync store the expected type and callback in static fields, then load the scene. The
 * new scene's Awake checks its type and makes itself active. It fades in, destroys the old scene
 * and its registered pop-ups when the fade ends, and runs the callback. It then takes a fresh
 * panel depth. Only one open can be pending, and later requests are ignored until a scene of the
 * right type wakes. Blocking is a counter, and payment and lives routes are made once per scene on
 * first use.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameScene : ISceneLayer
{
	public delegate void Callback<T>(T scene) where T : GameScene;

	public LoadingOverlay loading;


	/// <summary>
	/// NextDepth grows by 5 on every read: from 10, the first read returns 15 and the next returns
	/// 20. TopMostDepth stays 1000 above the last issued depth without advancing it.
	/// </summary>
	static int _next_depth = 10;

	public static int NextDepth
	{
		get
		{
			return _next_depth += 5;
		}
	}

	public static int TopMostDepth
	{
		get
		{
			return _next_depth + 1000;
		}
	}

	static GameScene _active_scene;

	public static GameScene activeScene
	{
		get
		{
			return _active_scene;
		}
	}

	static System.Type _next_scene_type;
	static bool _is_scene_pending = false;
	static Callback<GameScene> _next_callback;

	int blocked = 0;

	private bool _is_active = true;
	public bool isActive
	{
		get
		{
			return _is_active;
		}
	}

	#region Avenue
	private BuyInnerProductRoute _buyInnerProductRoute;
	private BuyCoinsRoute _buyCoinsRoute;
	private PaymentRoute _paymentRoute;
	private LivesRoute _livesRoute;
	private ProcessPendingPaymentsRoute _processPendingPaymentsRoute;
	private BuyBoosterRoute _buyBoosterRoute;
	#endregion


	public virtual void Awake()
	{
		if (_is_scene_pending)
		{
			// A scene of the wrong type is destroyed and the pending state stays set, so opens
			// remain refused until the expected type wakes.
			if (GetType() != _next_scene_type)
			{
				Debug.LogError("Scene of wrong type created", this);
				Destroy(gameObject);
			}
			else
			{
				_is_scene_pending = false;
				_next_scene_type = null;

				if (_active_scene)
				{
					// The old scene is marked inactive at once but stays alive until this scene's
					// fade-in finishes.
					GameScene old_scene = _active_scene;
					_active_scene = null;
					startFadeIn(old_scene);

					old_scene._is_active = false;
				}

				_active_scene = this;
				// _next_callback is always set when a scene is pending, and it skips a null user
				// callback.
				_next_callback(this);
				_next_callback = null;

				UIPanel rootPanel = GetComponent<UIPanel>();
				rootPanel.depth = NextDepth;
				this.myDepth = rootPanel.depth;
			}
		}
		else
		{
			// A scene that wakes with no open pending is kept only while no scene is active, as
			// happens for the first scene.
			if (_active_scene)
			{
				Debug.LogError("Scene without parent", this);
				Destroy(gameObject);
			}

			return;
		}
	}

	void startFadeIn(GameScene old_scene)
	{
		TweenAlpha tw = gameObject.AddComponent<TweenAlpha>();
		tw.duration = 0.2f;
		tw.from = 0;
		tw.to = 1;

		EventDelegate ev = new EventDelegate(delegate () {
			old_scene.onBeforeDestroy();
			foreach (GameObject obj in old_scene._children)
			{
				GameObject.Destroy(obj);
			}
			GameObject.Destroy(old_scene.gameObject);
		});

		tw.onFinished.Add(ev);
	}

	protected virtual void onBeforeDestroy()
	{
	}

	List<GameObject> _children = new List<GameObject>();

	public void registerPopUp(PopUp pop_up)
	{
		_children.Add(pop_up.gameObject);
	}

	public void unregisterPopUp(PopUp pop_up)
	{
		_children.Remove(pop_up.gameObject);
	}

	/// <summary>
	/// Returns false and changes nothing while another open is pending. The cast to T in the stored
	/// callback holds because Awake checks the type before calling it.
	/// </summary>
	static bool planSceneOpen<T>(Callback<T> callback) where T : GameScene
	{
		if (_is_scene_pending)
		{
			return false;
		}
		_is_scene_pending = true;

		_next_callback = delegate (GameScene scene)
		{
			if (callback != null)
			{
				callback((T)scene);
			}
		};
		_next_scene_type = typeof(T);
		return true;
	}

	protected static void openSceneAsync<T>(string name, Callback<T> callback) where T : GameScene
	{
		if (planSceneOpen<T>(callback))
		{
			SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
		}
	}

	protected static void openScene<T>(string name, Callback<T> callback) where T : GameScene
	{
		if (planSceneOpen<T>(callback))
		{
			SceneManager.LoadScene(name, LoadSceneMode.Additive);
		}
	}

	public void blockScene()
	{
		blocked++;
	}

	public void unblockScene()
	{
		blocked--;
		// The clamp keeps extra unblock calls from pushing the counter below zero, so one later
		// blockScene always blocks again.
		if (blocked < 0)
		{
			blocked = 0;
		}
	}

	public bool isBlocked
	{
		get{ return blocked > 0; }
	}
		

	#region Avenue Routes

	/// <summary>
	/// Each route is created on first access with this scene and reused afterwards.
	/// </summary>
	public BuyInnerProductRoute buyInnerProductRoute
	{
		get
		{
			if (_buyInnerProductRoute == null)
			{
				_buyInnerProductRoute = new BuyInnerProductRoute(this);
			}

			return _buyInnerProductRoute;
		}
	}

	public BuyCoinsRoute buyCoinsRoute
	{
		get
		{
			if (_buyCoinsRoute == null)
			{
				_buyCoinsRoute = new BuyCoinsRoute(this);
			}

			return _buyCoinsRoute;
		}
	}

	public PaymentRoute paymentRoute
	{
		get
		{
			if (_paymentRoute == null)
			{
				_paymentRoute = new PaymentRoute(this);
			}

			return _paymentRoute;
		}
	}

	public LivesRoute livesRoute
	{
		get
		{
			if (_livesRoute == null)
			{
				_livesRoute = new LivesRoute(this);
			}

			return _livesRoute;
		}
	}

	public ProcessPendingPaymentsRoute processPendingPaymentsRoute
	{
		get
		{
			if (_processPendingPaymentsRoute == null)
			{
				_processPendingPaymentsRoute = new ProcessPendingPaymentsRoute(this);
			}

			return _processPendingPaymentsRoute;
		}
	}

	public BuyBoosterRoute buyBoosterRoute
	{
		get
		{
			if(_buyBoosterRoute == null)
			{
				_buyBoosterRoute = new BuyBoosterRoute(this);
			}
			return _buyBoosterRoute;
		}
	}
	#endregion

	/// <summary>
	/// Returns true unless a subclass overrides it.
	/// </summary>
	public virtual bool shouldStartFromLaunch()
	{
		return true;
	}
}
