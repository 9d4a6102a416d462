/*
 * Builds a scrollable map from a Collection by creating one child widget per piece and scaling
 * every position and size by a single factor derived from the screen's aspect ratio. init must run
 * before Start: it sets the scale, sizes the content and sends each piece by type to a processor
 * that instantiates a prefab and places it through alignPieceNode. Level, bridge and cup clicks
 * are re-raised on this component's signals.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxBackground : MonoBehaviour {

	/// <summary>
	/// Fixed sizes in collection units that replace the piece's own width and height for levels,
	/// bridges and cups before placement.
	/// </summary>
	const int levelWidth = 100;
	const int levelHeight = 87;
	const int levelBoxWidth = 100;
	const int levelBoxHeight = 101;
	const int cupWidth = 130;
	const int cupHeight = 128;

    public UIScrollView scrollView;
    public UIPanel panel;
    public UIWidget content;

    [Header("Prefabs")]
	public GameObject prefabSprite;
	public GameObject prefabLevel;
	public GameObject prefabBridge;
	public GameObject prefabBox;
    public GameObject prefabCup;
	public GameObject mePrefabPhoto;
    public GameObject friendPrefabPhoto;
    public GameObject prefabTutorialArrow;

	private Collection collection;
	/// <summary>
	/// The last opened level or bridge met while building; Start centres the scroll view on it.
	/// </summary>
	private ParallaxNode nextLevel;
	private float _parallax_scale = 1f;
	[System.NonSerialized]
	public bool isEnabled = true;

	/// <summary>
	/// _level_obj maps a level id to the piece used to place markers near it, which may be a bridge
	/// piece rather than the level tile itself.
	/// </summary>
	public Dictionary<int, ParallaxNode> _level_icons = new Dictionary<int, ParallaxNode>();
	public Dictionary<int, Collection.Piece> _level_obj = new Dictionary<int, Collection.Piece>();
	public Dictionary<int, WebSprite> _level_photos = new Dictionary<int, WebSprite>();
	[System.NonSerialized]
	public WebSprite _my_photo = null;

	private UTweenManager _tween;

	public SignalInt signalOnLevelClick = new SignalInt();
	public SignalVoid signalOnCollectionInProgressClick = new SignalVoid();
    public SignalInt signalCupClicked = new SignalInt();
    

    public UTweenManager tween {
		get {
			if (_tween == null) {
				_tween = NGUITools.AddMissingComponent<UTweenManager>(gameObject);
			}

			return _tween;
		}
	}

	public void init(Collection collection) {
		this.collection = collection;
        

        // Treats the screen as 900 units tall: a 1920x1080 screen gives 1600, so a collection 3200
        // wide gets a scale of 0.5 and scaled content exactly 1600 wide.
        float fakeAdaptiveWidth = 900.0f / Screen.height * Screen.width; 
        _parallax_scale = fakeAdaptiveWidth / collection.width;

		content.width = Mathf.CeilToInt(collection.width * _parallax_scale);
		content.height = Mathf.CeilToInt(collection.height * _parallax_scale);
		
		foreach (Collection.Piece piece in collection.pieces)
		{
			initPiece(piece);
		}
	}

	void spriteProcessor(Collection.Piece obj) {
		GameObject go = NGUITools.AddChild(content.gameObject, prefabSprite);
		ParallaxSprite sprite = go.GetComponent<ParallaxSprite>();
		sprite.sprite.sprite2D = collection.parallaxResources.getTexture(obj.sprite);
		
		alignPieceNode(sprite, obj);
	}

	void levelProcessor(Collection.Piece obj){
		GameObject go = NGUITools.AddChild(content.gameObject, prefabLevel);
		
		ParallaxLevel level = go.GetComponent<ParallaxLevel>();

		// Anchors are zeroed so the piece's x and y become its bottom-left corner.
		obj.width = levelWidth;
		obj.height = levelHeight;

		obj.anchorX = 0;
		obj.anchorY = 0;

		level.init(collection.getLevel(obj.id));
		level.dragScrollView(scrollView);

		alignPieceNode(level, obj);
		level.signalOnLevelClick.AddListener(onLevelClick);

		if (level.isOpened) {
			nextLevel = level;
		}

		_level_icons[obj.id] = level;
		_level_obj[obj.id] = obj;

		initLevelPhotos(obj.id, obj);
	}

	void initLevelPhotos(int id, Collection.Piece obj) {
		// Only the first friend on the level gets a photo; the player's own photo uses its own
		// prefab and is also kept in _my_photo.
		List<PlayerShort> friendsOnLevel = LevelManager.Instance.getFriendsOnLevel(id);

		if (friendsOnLevel.Count > 0) {
			PlayerShort player = friendsOnLevel[0];

			GameObject go = null;
			if (player.isMe) {
				go = NGUITools.AddChild(content.gameObject, mePrefabPhoto);
			}else {
				go = NGUITools.AddChild(content.gameObject, friendPrefabPhoto);
			}

			WebSprite sprite = go.GetComponent<WebSprite>();
			sprite.putInCache = true;
			sprite.spriteUrl = player.photo;

			_level_photos[id] = sprite;

			attachLevelPlayerPhoto(sprite.GetComponent<UIWidget>(), obj, 0);

			if (player.isMe) {
				_my_photo = sprite;
			}
		}


	}

	public void attachLevelPlayerPhoto(UIWidget photo, Collection.Piece obj, int i) {
		Collection.Piece photoPos = getFriendPhotoPosition(obj, i);
		alignPieceNode(photo, photoPos);
	}

	/// <summary>
	/// Places a 40x40 photo 85 units right of the piece origin with its vertical centre 80 units
	/// above it, so for a piece at (200, 300) the photo's bottom-left lands at (285, 360) before
	/// scaling.
	/// </summary>
	Collection.Piece getFriendPhotoPosition(Collection.Piece obj, int i) {
		Collection.Piece photoPos = new Collection.Piece();

		photoPos.anchorX = 0;
		photoPos.anchorY = 0.5f;

		photoPos.width = 40;
		photoPos.height = 40;

		photoPos.x = obj.x + 85;
		photoPos.y = obj.y + 80;

		return photoPos;
	}

	void bridgeProcessor(Collection.Piece obj) {
		GameObject go = NGUITools.AddChild(content.gameObject, prefabBridge);
		
		ParallaxBridge bridge = go.GetComponent<ParallaxBridge>();

		obj.width = levelBoxWidth;
		obj.height = levelHeight;

		obj.anchorX = 0;
		obj.anchorY = 0;

		bridge.init(obj.collectionId);
		bridge.dragScrollView(scrollView);

		alignPieceNode(bridge, obj);
		bridge.signalOnBridgeClick.AddListener(onBridgeClick);

		if (bridge.isOpened) {
			nextLevel = bridge;
		}

		// A bridge that leads to a known level carries that level's photo and stands in for it in
		// _level_obj; otherwise it stands in for its collection's last level, replacing any entry
		// already stored for that id.
		if (obj.nextLevelId > 0) {
			int nextLevelId = obj.nextLevelId;

			initLevelPhotos(nextLevelId, obj);
			_level_obj[nextLevelId] = obj;
		}
		else if (obj.collectionId != 0) {
			int lastLevel = LevelManager.Instance.getCollectionLastLevel(obj.collectionId);
			_level_obj[lastLevel] = obj;
		}
	}

	void cupProcessor(Collection.Piece obj) {
		GameObject go = NGUITools.AddChild(content.gameObject, prefabCup);
		
		ParallaxCup cup = go.GetComponent<ParallaxCup>();

		obj.width = cupWidth;
		obj.height = cupHeight;

		obj.anchorX = 0;
		obj.anchorY = 0;
		
		cup.init(obj.collectionId);
		cup.dragScrollView(scrollView);
		
		alignPieceNode(cup, obj);
		cup.signalOnCupClick.AddListener(onCupClick);
	}

	void onCupClick(int collection_id) {
		signalCupClicked.Invoke(collection_id);
	}

	void onLevelClick(int id) {
        // While isEnabled is false, level clicks are dropped instead of forwarded.
        if (isEnabled) {
            signalOnLevelClick.Invoke(id);
        }
    }
	void onBridgeClick(int next_collection_id) {
        if (next_collection_id == 0) {
            // Next collection is not ready
            signalOnCollectionInProgressClick.Invoke();
        } else {
            LevelManager.Instance.openCollectionById(next_collection_id, null);
        }
    }

	

	/// <summary>
	/// Forces a bottom-left pivot, shifts the point back by the anchor share of the size, then
	/// multiplies everything by _parallax_scale: for x=100, y=50, a 40x40 size, anchorY 0.5 and
	/// scale 0.5, the widget is 20x20 at (50, 15).
	/// </summary>
	void alignPieceNode(UIWidget widget, Collection.Piece obj) {
		float x = obj.x;
		float y = obj.y;

		widget.pivot = UIWidget.Pivot.BottomLeft;

		if (obj.anchorX > 0) {
			x -= obj.anchorX * obj.width;
		}

		if (obj.anchorY > 0) {
			y -= obj.anchorY * obj.height;
		}

		widget.width = Mathf.CeilToInt(obj.width * _parallax_scale);
		widget.height = Mathf.CeilToInt(obj.height * _parallax_scale);

		Transform trans = widget.transform;
		Vector3 position = trans.localPosition;

		position.x = x * _parallax_scale;
		position.y = y * _parallax_scale;

		trans.localPosition = position;
	}

	void alignPieceNode(ParallaxNode node, Collection.Piece obj) {
		alignPieceNode(node.widget, obj);
	}

	public void showArrowNearLevel(int level_id) {
		// Unknown level ids are ignored; otherwise a 60x60 arrow angled at -135 degrees is placed
		// 20 units right of and 20 units above that piece's position.
		if (_level_obj.ContainsKey(level_id)) {
			Collection.Piece level_obj = _level_obj[level_id];

			GameObject go = NGUITools.AddChild(content.gameObject, prefabTutorialArrow);
			TutorialArrow arrow = go.GetComponent<TutorialArrow>();
			arrow.angle = -135.0f;

			Collection.Piece obj = new Collection.Piece();

			obj.width = 60;
			obj.height = 60;

			obj.x = level_obj.x + 20;
			obj.y = level_obj.y + 20;

			alignPieceNode(arrow.GetComponent<UIWidget>(), obj);
		}
		

	}

	/// <summary>
	/// Unrecognised piece types only log a warning and create nothing.
	/// </summary>
	void initPiece(Collection.Piece piece) {
		if (piece.type == Collection.PieceType.Sprite) {
			spriteProcessor(piece);
		}
		else if (piece.type == Collection.PieceType.Level) {
			levelProcessor(piece);
		}
		else if (piece.type == Collection.PieceType.Bridge) {
			bridgeProcessor(piece);
		}
		else if (piece.type == Collection.PieceType.Cup) {
			cupProcessor(piece);
		}
		else {
			Debug.LogWarning("Not supported piece=" + piece.type.ToString());
		}
	}

	void Start() {
		// Relies on init having run and set nextLevel before Unity calls Start.
		scrollView.centerOn(nextLevel.transform);
	}
}
