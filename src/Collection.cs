/*
 * Models a map collection of levels. CollectionShort holds the id, country and level range, and
 * Collection adds map size, layout pieces, dialogs, raw level JSON and two resource holders.
 * fromJSON fills these from a JSON object, but it keeps only the level entries whose ids fall in
 * firstLevel..lastLevel, so the range must already be set, as the copy constructor does, before
 * parsing. getLevel then builds LevelInfo objects from the stored JSON on demand and caches them.
 * The unload methods release level and parallax resources separately or together.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionShort : JSONSupport {
    
    public int id;

    public string country;
    public int firstLevel;
    public int lastLevel;

    public CollectionShort() {

    }

    public CollectionShort(int id, string country, int first_level, int last_level) {
        this.id = id;
        this.country = country;
        this.firstLevel = first_level;
        this.lastLevel = last_level;
    }
}

public class Collection : CollectionShort {

    public enum PieceType { Sprite, Cup, LevelBox, Level, Bridge };

    public int width;
    public int height;

    /// <summary>
    /// Filled by readPieces in JSON array order; entries with an unknown type are dropped.
    /// </summary>
    public List<Piece> pieces = new List<Piece>();
    /// <summary>
    /// Only some fields apply to each type: sprite for Sprite, collectionId for Bridge, Cup and
    /// LevelBox, boxStars for LevelBox, id for Level, nextLevelId for Bridge; the rest keep their
    /// defaults.
    /// </summary>
    public class Piece
    {
        public PieceType type;
        public int x;
        public int y;
        public int width;
        public int height;
        public string sprite;
        public int collectionId;
        public int boxStars = 0;
        public int id; // level id
        public int nextLevelId;
		
		/// <summary>
		/// The anchor defaults to the centre (0.5, 0.5) unless the JSON gives a_x or a_y.
		/// </summary>
		public float anchorX = 0.5f;
		public float anchorY = 0.5f;
    }
		
	public ResourceHolder parallaxResources = new ResourceHolder();
	public ResourceHolder levelResources = new ResourceHolder();

    public Dictionary<int, Dialog> dialogs = new Dictionary<int, Dialog>();

    /// <summary>
    /// levels holds raw level JSON by level id; levelInfos caches the LevelInfo built from it.
    /// </summary>
    Dictionary<int, JSONObject> levels = new Dictionary<int, JSONObject>();
    Dictionary<int, LevelInfo> levelInfos = new Dictionary<int, LevelInfo>();

	
	/// <summary>
	/// Copies only the short fields; size, pieces, dialogs and levels stay empty until fromJSON
	/// runs.
	/// </summary>
	public Collection(CollectionShort collection)
	{
		this.id = collection.id;
		this.country = collection.country;
		this.firstLevel = collection.firstLevel;
		this.lastLevel = collection.lastLevel;		
	}

    /// <summary>
    /// Builds and caches the LevelInfo on first request. A missing level is cached as null, so
    /// later calls return null without logging, even if setLevelJSON adds that level afterwards.
    /// </summary>
    public LevelInfo getLevel(int id) {
		if (!this.levelInfos.ContainsKey(id))
        {
			if (!levels.ContainsKey(id))
			{
                Debug.Log("Missing level="+id);
				this.levelInfos[id] = null;
			}
			else
			{
				this.levelInfos[id] = new LevelInfo(this, id);
			}
		}
		
		return this.levelInfos[id];
	}
    
	/// <summary>
	/// Overwrites any stored JSON but leaves a cached LevelInfo for the same id unchanged.
	/// </summary>
	public void setLevelJSON(int id, JSONObject obj)
	{
		this.levels[id] = obj;
	}
	
	/// <summary>
	/// Returns null for an unknown id instead of throwing.
	/// </summary>
	public JSONObject getLevelJSON(int id)
	{
		if (levels.ContainsKey(id))
		{
			return levels[id];
		}
		
		return null;
	}
    
	public void unloadAll()
	{
		unloadLevel();
		unloadParallax();
	}
	
	public void unloadLevel()
	{
		levelResources.unload();
	}
	
	public void unloadParallax()
	{
		parallaxResources.unload();
	}
    
	void readDialog(int level_id, JSONObject obj)
	{
		var dialog = JSONObject.read<Dialog>(obj);
        dialogs[level_id] = dialog;
	}

	/// <summary>
	/// Each key must be a level id in integer form; int.Parse throws on anything else.
	/// </summary>
	void readDialogs(JSONObject obj)
	{
		foreach (string key in obj.Keys)
		{
            int level_id = int.Parse(key);
            readDialog(level_id, obj.getObject(key));			
		}
	}
			
	/// <summary>
	/// Returns null for an unrecognised type (after logging), which readPieces uses to skip the
	/// entry. The type decides which extra keys are read.
	/// </summary>
	Piece readPiece(JSONObject obj)
	{
		Piece piece = new Piece();
						
		string type_str = obj.getString("type");

		if (type_str == "sprite")
		{
			piece.type = PieceType.Sprite;
		}
		else if (type_str == "cup")
		{
			piece.type = PieceType.Cup;
		}
		else if (type_str == "levelBox")
		{
			piece.type = PieceType.LevelBox;
		}
		else if (type_str == "level")
		{
			piece.type = PieceType.Level;
		}
		else if (type_str == "bridge")
		{
			piece.type = PieceType.Bridge;
		}
		else
		{
			Debug.LogError("Unknown piece type="+type_str);
			return null;
			//types
			//sprite : level element inself. 1 param (id)
			//cup : visual element that represents the rating of the collection of levels. 1 param (id)
			//levelBox : the box that is displayed near cup. 1 param (id)
			//level : container for storing levels
			//bridge : a special decoration on the map between the levels.

		}

        piece.x = obj.getInt("x");
		piece.y = obj.getInt("y");
		piece.width = obj.getInt("width");
		piece.height = obj.getInt("height");

		if (obj.hasKey("a_x"))
		{
			piece.anchorX = obj.getFloat("a_x");
		}

		if (obj.hasKey("a_y"))
		{
			piece.anchorY = obj.getFloat("a_y");
		}

        if (piece.type == PieceType.Sprite) {
            piece.sprite = obj.getString("sprite");
		}

		if (piece.type == PieceType.Bridge || piece.type == PieceType.Cup || piece.type == PieceType.LevelBox)
        {
            piece.collectionId = obj.getInt("collection_id");
        }

        if (piece.type == PieceType.LevelBox)
        {
            piece.boxStars = obj.getInt("box_stars");
        }		
		
		if (piece.type == PieceType.Level)
		{
			piece.id = obj.getInt("id"); // level id
		}
		
		if (piece.type == PieceType.Bridge)
		{
			piece.nextLevelId = obj.getInt("next_level_id");
		}
        
		return piece;
	}
	
	/// <summary>
	/// A null array leaves pieces unchanged; otherwise new pieces are appended to the existing
	/// list.
	/// </summary>
	void readPieces(JSONArray arr)
	{
		if (arr == null)
		{
			return;
		}
		for (int i = 0; i < arr.Count; i++)
		{
			Piece piece = readPiece(arr.getObject(i));
			if (piece != null)
			{
				pieces.Add(piece);
			}
		}
	}

    /// <summary>
    /// Level entries are limited to the range set earlier. For example, with firstLevel 10 and
    /// lastLevel 12, only the keys "10", "11" and "12" are read, and any other ids in the JSON are
    /// ignored.
    /// </summary>
    public override void fromJSON(JSONObject obj)
    {
        this.country = obj.getString("country");

        var size = obj.getObject("size");
        
		this.width = size.getInt("width");
        this.height = size.getInt("height");

		readPieces(obj.getArray("pieces"));

        var levels_json = obj.getObject("levels");
        
        for (var i = firstLevel; i <= lastLevel; i += 1)
        {
            var level_id_str = i.ToString();

            if (levels_json.hasKey(level_id_str))
            {
                // Each level entry is read as a string and turned into its own JSONObject.
                this.levels[i] = new JSONObject(levels_json.getString(level_id_str));
            }
        }

		// Dialogs are optional; each one is stored under its level id.
		if (obj.hasKey("dialogs"))
		{
			readDialogs(obj.getObject("dialogs"));
		}

		// The background paths are added to levelResources, so unloadLevel also releases them.
		var backgrounds = obj.getArray("levelBackgrounds");		
		var paths = JSONArray.readString(backgrounds);		
		foreach (string path in paths)
		{
			this.levelResources.addFile(path);
		}
    }
}
