/*
 * Builds and drives the board's visuals. setTable stores the table and level, creates the task
 * queue and routes its state-change starts to stateRouter. init sizes cells from the content size,
 * lays out the draw zones and builds one FruitCell per table coordinate. startAnimation then runs
 * the queued state changes until the end callback fires. Drawing of fruits, layers, colors and
 * sounds comes from delegates that extensions add in registerExtension; each factory tries them in
 * registration order and takes the first non-null result. setTable must come before
 * setAnimationEndCallback, addStateChange and startAnimation, which use task_queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BasicAnimation : AnimationInterface {
    /// <summary>
    /// init divides the content size by this on each axis and keeps the smaller quotient, so cells
    /// are sized as if a 9x9 board had to fit, whatever the table's real size.
    /// </summary>
    private const int MAX_CELLS = 9;
    [HeaderAttribute("Config")]

    // UTween
    public UTweenManager tween;

    // draw zones
    public UIWidget underZone;
    public UIWidget fruitZone;
    public UIWidget scoreZone;
    public UIWidget tableWrap;

    //rendering table
    public TableRenderer tableRenderer;
    public UIWidget tableRendererWidget; // the widget is created by renderer and stored here
    public GameObject prefabTableSprite;

    //everything about state of game
    public GameStatus game_status;

    // serial animations
    private TasksQueue task_queue;

    // table info
    [NonSerialized]
    public Table table_info;
    [NonSerialized]
    public LevelInfo level_info;

    // association
    private Table.Vector2Modifier direction_modifier;

    // direction modifier algorithmic
    public Table.Vector2Modifier direction_rotateAnchorPoint;

    // cached panels
    public UIPanel fruitPanel;
    public UIPanel scorePanel;
    /// <summary>
    /// existing note aside, this is the only member of the three that the code here never touches.
    /// </summary>
    public AimPanelProtocol aimPanel;  //rotates aim icon depending on cursor direction

    // antispam
    private bool animation_running;

    // sizes
    private Size content_size;
    [NonSerialized]
    public int cell_size;
    [NonSerialized]
    public int real_width;
    [NonSerialized]
    public int fruit_width;

    // click handle
    private TableSprite click_point;
    /// <summary>
    /// At most one arrow exists at a time, because addMoveHintArrow destroys the previous one
    /// through removeHintArrow before creating a new one.
    /// </summary>
    private TableSprite hint_arrow;

    public Algorithm algorithm;

    // default assets
    [HeaderAttribute("Default assets")]
    public ScoreColor ColorDefault = null;
    public Sprite ClickPoint = null;
    public Sprite TutorialSwipe = null;

    // sound for hints animation
    public AudioClip soundSwipeHint;
    // hint internal state
    private int hint_tag = 0;
    /// <summary>
    /// Stays null until setHintInfo; while null, showHint returns at once and _doShowHint does
    /// nothing.
    /// </summary>
    private GameMove hint_info = null;

    [NonSerialized]
    public int debug_info_levelId;

    // collection of visual fruit cells:
    private Dictionary<Point,FruitCell> fruit_cells = new Dictionary<Point, FruitCell>();

    /// <summary>
    /// Extensions register their listeners here, and setTable connects it to the task queue's
    /// state-change start event; OnDisable destroys it.
    /// </summary>
    public StateRouter stateRouter = new StateRouter();

    //list of actions to take on detonation - returns sound to play
    public List<FruitSound> soundsDetonation = new List<FruitSound>();
    //list of actions to take on creation - returns sound to play
    public List<FruitSound> soundsCreation = new List<FruitSound>();

    //Extensions
    private List<BasicAnimationExtension> extensions = new List<BasicAnimationExtension>();
    /// <summary>
    /// These four delegate lists are filled only by registerExtension, in registration order, and
    /// each factory method stops at the first delegate that returns non-null.
    /// </summary>
    private List<FruitSpriteCreator> fruitSpriteCreators = new List<FruitSpriteCreator>();
    private List<LayerTextureCreator> layerTextureCreators = new List<LayerTextureCreator>();
    private List<MultiLayerTextureCreator> multiLayerTextureCreators = new List<MultiLayerTextureCreator>();
    private List<GetFruitColor> fruitColors = new List<GetFruitColor>();

    /// <summary>
    /// Caches one instance per extension name, including a null entry when no asset exists, so each
    /// name is looked up and instantiated at most once.
    /// </summary>
    private Dictionary<string,GameObject> activeExtensions = new Dictionary<string,GameObject>();
    /// <summary>
    /// Instantiates the named prefab as a child of this object on first request and returns its
    /// component of type T, or null when there is no prefab or no such component.
    /// </summary>
    public T getExtensionPrefab<T>(string name)
        where T:class
    {
        if(!activeExtensions.ContainsKey(name))
        {
            var asset = GlobalIconStorage.Instance.extensions.getExtensionPrefabObject(name);
            GameObject obj = null;
            if(asset != null)
            {
                obj = NGUITools.AddChild(gameObject, asset);
            }
            // A null is stored too, so a missing prefab is not searched for again on later calls.
            activeExtensions[name] = obj;
        }
        var gameObj = activeExtensions[name];
        if(gameObj != null)
        {
            return gameObj.GetComponent<T>();
        }
        return null;
    }

    // internal storage of objects
    private List<int> releasedTableSprites = new List<int>();
    /// <summary>
    /// Maps fruit ID to its live sprite; entries are added by setTableSprite and removed only in
    /// removeReleasedTableSprites.
    /// </summary>
    private Dictionary<int,TableSprite> tableSpritesStorage = new Dictionary<int, TableSprite>();
    /// <summary>
    /// Records IDs that were released while not stored; setTableSprite logs an error for these IDs
    /// but still stores the sprite.
    /// </summary>
    private Dictionary<int,int> tableSpritesBlackList = new Dictionary<int, int>();

    // scaling factor for presentation purpose
    [NonSerialized]
    public float textures_scale = 1;

    // scaling factor for presentation purpose
    [NonSerialized]
    public float fruits_scale = 1;

    /// <summary>
    /// Depth values passed as zindex to createSpriteOptimised; in NGUI a widget with a higher depth
    /// draws above lower ones in the same panel, so scores and text sit above fruits.
    /// </summary>
    public class ZOrder
    {
        public const int BottomLayer = 200;
        public const int FruitLayerBelow = 250;
        public const int FruitLayer = 300;
        public const int TopLayer = 400;
        public const int FlyLayer = 500;
        public const int ScoreLayer = 600;
        public const int TextLayer = 650;
    }
    /// <summary>
    /// Static and incremented on every showHint call, so each hint loop holds a unique tag and
    /// stops once hint_tag no longer equals it.
    /// </summary>
    private static int NextHintTag = 1;

    /// <summary>
    /// Returns null with a warning when the ID has no sprite, so callers must handle null.
    /// </summary>
    public TableSprite getTableSprite(int id)
    {
        if(!tableSpritesStorage.ContainsKey(id))
        {
            Debug.LogWarning("No table sprite with ID="+id);
            return null;
        }
        return tableSpritesStorage[id];
    }

    /// <summary>
    /// Looks the cell up in algorithm.table rather than table_info, and gives null when the cell is
    /// missing or holds no fruit.
    /// </summary>
    public TableSprite getTableSpriteByPoint(Point p)
    {
        var c = algorithm.table.getCell(p);
        if(c != null && c.fruit != null)
        {
            return getTableSprite(c.fruit.ID);
        }
        return null;
    }
    // move table sprite from free poll to active usage
    public void setTableSprite(int id, TableSprite texture)
    {
        // Both checks only log; the sprite is still stored and replaces any existing entry for the
        // ID.
        if(tableSpritesBlackList.ContainsKey(id))
        {
            Debug.LogError("Setting sprite in BlackList ID="+id);
        }
        if(tableSpritesStorage.ContainsKey(id))
        {
            Debug.LogWarning("Table sprtie exists with ID="+id);
        }
        if(texture == null)
        {
            Debug.LogError("Adding null texture ID="+id);
            return;
        }

        tableSpritesStorage[id] = texture;
    }

    // move table sprite from active usage to free poll
    public void releaseTableSprite(int id)
    {
        // Release is deferred: the ID is only queued, and the sprite stays retrievable by
        // getTableSprite until the animation end callback runs removeReleasedTableSprites.
        releasedTableSprites.Add(id);
        if(!tableSpritesStorage.ContainsKey(id))
        {
            Debug.LogWarning("Releasing missing sprite ID="+id);
            tableSpritesBlackList[id] = 1;
        }
    }

    private void removeReleasedTableSprites()
    {
        foreach (var id in releasedTableSprites)
        {
            if(tableSpritesStorage.ContainsKey(id))
            {
                tableSpritesStorage.Remove(id);
            }
        }
        releasedTableSprites.Clear();
        // Logs the remaining cache size after each flush of released IDs.
        Debug.Log("TableSpritesCache=" + tableSpritesStorage.Count);
    }

    // define callback call if all animations are over
    public override void setAnimationEndCallback(CallbackVoid callback) {
        // Wraps the caller's callback so that animation_running is cleared first, letting pending
        // hint loops show again, then released sprites are flushed before the callback runs.
        task_queue.animation_end_callback = (() => {
            animation_running = false;
            clearTemporary();
            callback();
            return;
        });
    }

    private void clearTemporary() {
        removeReleasedTableSprites();
    }

    public override void setGameStatus(GameStatus status) {
        game_status = status;
    }

    public override void setContentSize(Size size) {
        content_size = size;
    }

    /// <summary>
    /// Example: content 900x720 gives cell_size = min(100, 80) = 80 and fruit_width = (int)(80 *
    /// 0.95) = 76. With a 8x6 size from direction_widthHeight, content_size becomes 640x480 and the
    /// zones move to (-320, -240).
    /// </summary>
    public override void init() {
        int w = table_info.width;
        int h = table_info.height;
        Size s = table_info.direction_widthHeight(w , h);
        // Integer division truncates, so cell_size is a whole pixel count, and the board can be
        // smaller than the content area.
        cell_size = Math.Min(content_size.width / MAX_CELLS, content_size.height / MAX_CELLS);
        real_width = cell_size;
        textures_scale = 1;
        fruits_scale = textures_scale * 0.95f;
        fruit_width = (int)(real_width * fruits_scale);
        // content_size is replaced here by the board's pixel size, so a second init without a new
        // setContentSize starts from this smaller value.
        content_size = new Size(cell_size * s.width, cell_size * s.height);
        tableRenderer.createNormalTable(table_info, cell_size, true);

        //fruitZone property setup
        fruitZone.width = content_size.width;
        fruitZone.height = content_size.height;
        Vector3 new_position = fruitZone.transform.localPosition;

        // now we will center table
        new_position.x = -content_size.width * 0.5f;
        new_position.y = -content_size.height * 0.5f;
        fruitZone.transform.localPosition = new_position;

        //scoreZone property setup
        scoreZone.width = fruitZone.width;
        scoreZone.height = fruitZone.height;
        // All four zones and the renderer widget share one size and position, so a position from
        // pointToPoint lands on the same cell in whichever zone a sprite is parented to.
        scoreZone.transform.localPosition = new_position;

        //underZone property setup
        underZone.width = fruitZone.width;
        underZone.height = fruitZone.height;
        underZone.transform.localPosition = new_position;

        //tableRenderer property setup
        tableRendererWidget.width = content_size.width;
        tableRendererWidget.height = content_size.height;
        tableRendererWidget.transform.localPosition = new_position;

        fruitPanel.SetRect(0,0, content_size.width, content_size.height);

        // creating visible fruit cells
        for (int x = 0; x < w; ++x) {
            // Cells are built in table coordinates, not direction-modified ones, and each
            // coordinate replaces any FruitCell already stored for that point.
            for (int y = 0; y < h; ++y) {
                var calc_point = new Point(x, y);
                var cell = table_info.getCell2(x, y);
                fruit_cells[calc_point] = createFruitCellByDefinition(cell, calc_point);
            }
        }



        // adding click handle
        click_point = createSpriteOptimised(ClickPoint, DrawZone.FruitZone, ZOrder.TopLayer);
        // The marker is created once and hidden; setClickPoint later moves it and toggles its
        // visibility.
        placeTextureOnTable(click_point, new Vector2(0, 0)); //placing it almost anywhere
        click_point.gameObject.SetActive(false); // and hiding instantly
    }

    //factory methods
    private LayerTexture createLayerTexture(int layer_id, int layers, Point p) {
         // Returns the first non-null texture from the registered creators, or null when none
         // handles the layer; that null is still stored in the cell's layerTextures.
         foreach (var e in layerTextureCreators)
         {
            var ret = e(p, layer_id, layers);
            if(ret != null)
            {
                return ret;
            }
         }
         return null;
    }
    private LayerTexture createMultiLayerLayerTexture(int layer_id, MultiLayer layer, Point p) {
         foreach (var e in multiLayerTextureCreators)
         {
            var ret = e(p, layer_id, layer);
            if(ret != null)
            {
                return ret;
            }
         }
         return null;
    }

    /// <summary>
    /// The fruit sprite returned by createFruit is not kept in the FruitCell; only layer textures
    /// are stored by layer id, and a multi-layer entry overwrites a plain layer entry with the same
    /// id.
    /// </summary>
    private FruitCell createFruitCellByDefinition(Cell cell, Point p) {
        FruitCell newCell = new FruitCell();

        // Creating Fruit texture
        if(cell.fruit != null)
        {
            createFruit(cell.fruit, p, DrawZone.Default);
        }

        // create layer textures texture
        foreach(var pair in cell.activeLayers)
        {
            int layer_id = pair.Key;
            int layers = pair.Value;
            newCell.layerTextures[layer_id] = createLayerTexture(layer_id, layers, p);
        }

        foreach(var pair in cell.activeMultiLayers)
        {
            int layer_id = pair.Key;
            MultiLayer layer = pair.Value;
            newCell.layerTextures[layer_id] = createMultiLayerLayerTexture(layer_id, layer, p);
        }
        return newCell;
    }

    // convert table point to position inside draw zone
    public Vector2 pointToPoint(Vector2 p) {
        // Applies the table's direction modifier, then maps to the cell center. Example: cell_size
        // 80 and a modified point (2, 1) give (200, 120).
        p = direction_modifier(p);
        return new Vector2(cell_size * (p.x + 0.5f), cell_size * (p.y + 0.5f));
    }

    //animated creation products
    public TableSprite createFruitTexture(Sprite sprite, Point p, Fruit fruit, int zindex, DrawZone zone) {
        // Default is treated as FruitZone here, matching getZone's fallback.
        if(zone == DrawZone.Default)
        {
            zone = DrawZone.FruitZone;
        }

        //create node on default drawzone - fruitzone
        var image = createSpriteOptimised(sprite, zone, zindex);
        image.fruit = fruit;
        GameObject nodeObject = image.node.gameObject;
        nodeObject.name = nodeObject.name + "_" + fruit.ID;
        // Registering under the fruit ID is what lets getTableSprite and getTableSpriteByPoint
        // find this sprite later.
        setTableSprite(fruit.ID, image);
        placeTextureOnTableExtended(image, fruit_width, (Vector2)p);
        return image;
    }



    //creation of fruit
    public TableSprite createFruit(Fruit fruit, Point p, DrawZone zone) {
        foreach (var e in fruitSpriteCreators)
        {
            TableSprite new_fruit = e(fruit, p, zone);
            if (new_fruit != null)
            {
                return new_fruit;
            }
        }
        return null;
    }

    //creation of layers
    public delegate Sprite GetSprite(int layers);

    /// <summary>
    /// Produces the same kind of template as LayerTexture.createTemplate: no sprite and zero
    /// layers, only the sprite function, zone and order.
    /// </summary>
    public LayerTexture createEmptyTemplate(GetSprite get_sprite, DrawZone zone, int order) {
        return new LayerTexture(null, 0)
        {
            order = order,
            zone = zone,
            spriteFunction = get_sprite
        };
    }

    // real image creation
    public TableSprite createSpriteByTemplate(LayerTexture tempalte, int layers) {
        // The template's function chooses the sprite from the layer count; if it returns null,
        // createSpriteOptimised returns null as well.
        return createSpriteOptimised(tempalte.spriteFunction(layers), tempalte.zone, tempalte.order);
    }

    //draw method

    //method set sprite onto cell with default size
    public void placeTextureOnTable(TableSprite texture, Vector2 p) {
        placeTextureOnTableExtended(texture, real_width, p);
    }

    //method set sprite onto cell, with variable sprite size
    public void placeTextureOnTableExtended(TableSprite texture, int width, Vector2 p) {
        //sprite setup
        texture.sprite.width = width;
        texture.sprite.height = width;
        // The coordinates are appended on every call, so a sprite placed several times accumulates
        // suffixes in its name.
        texture.name += "_(" + p.x + "," + p.y + ")";

        //node and zone setup
        Vector2 cell_position = pointToPoint(p);
        texture.node.setPosition(cell_position);
    }

    /// <summary>
    /// Any value other than ScoreZone or UnderZone, including Default, resolves to fruitZone.
    /// </summary>
    private UIWidget getZone(DrawZone zone) {
        if(zone == DrawZone.FruitZone) {
            return fruitZone;
        } else if(zone == DrawZone.ScoreZone) {
            return scoreZone;
        } else if(zone == DrawZone.UnderZone) {
            return underZone;
        } else {
            return fruitZone;
        }
    }

    // some calculation logic to create sprites from prefab
    public TableSprite createSpriteOptimised(Sprite sprite, DrawZone zone, int zindex) {
        // creating an image
        if(sprite == null) {
            return null;
        }

        var curZone = getZone(zone);

        // The prefab is instantiated under the zone's game object and must carry a TableSprite
        // component, because the next lines use it directly.
        var image = NGUITools.AddChild(curZone.gameObject, prefabTableSprite);
        image.name = sprite.name;
        var resultObject = image.GetComponent<TableSprite>();
        resultObject.sprite.sprite2D = sprite;
        resultObject.sprite.depth = zindex;
        return resultObject;
    }

    // reserve information about game
    public override void setTable(Table table, LevelInfo level) {
        // Every call builds a fresh TasksQueue, so an end callback set before this call belongs to
        // the discarded queue.
        table_info = table;
        level_info = level;
        task_queue = new TasksQueue(tween);
        task_queue.onStateChangeStart = new TasksQueue.StartStateChange(stateRouter.route);
        direction_modifier = table.direction_modifier;
        direction_rotateAnchorPoint = table.direction_rotateAnchorPoint;
    }

    /// <summary>
    /// Resetting hint_tag to 0 makes any pending hint loop fail its tag check and stop.
    /// </summary>
    public override void startAnimation() {
        hint_tag = 0;
        animation_running = true;
        task_queue.startTasks();
    }

    /// <summary>
    /// A non-express hint waits 6 s, then shows and repeats every 4 s; an express one waits 0.1 s
    /// and repeats every 2 s. Each tick runs only while this call's tag is current and no animation
    /// runs; otherwise the loop ends. The arrow, if wanted, appears at once.
    /// </summary>
    public void showHint(bool express) {
        if(hint_info == null) {
            return;
        }
        var tag = NextHintTag++;
        float total = express ? 0.1f : 6;
        float HINT_REPEAT = express ? 2 : 4;
        hint_tag = tag;
        CallbackVoid show = null;
        show = (() => {
            if(hint_tag == tag && !animation_running) {
                _doShowHint(express);
                tween.delayTime(HINT_REPEAT, show);
            }
        });
        tween.delayTime(total, show);
        if(hint_info.showArrow) {
            addMoveHintArrow(hint_info);
        }
    }

    /// <summary>
    /// Center in modified cell units. Example: an 8x6 size gives (3.5, 2.5), which pointToPoint can
    /// place as an ordinary point.
    /// </summary>
    public Vector2 getTableCenterPoint() {
        var size = table_info.direction_widthHeight(table_info.width, table_info.height);
        return new Vector2((size.width - 1) * 0.5f, (size.height - 1) * 0.5f);
    }

    public override void showHint() {
        showHint(false);
    }

    public override void setHintInfo(GameMove info) {
        hint_info = info;
        hint_tag = 0;
    }

    /// <summary>
    /// Floors the local position to cell indices, then undoes the direction modifier. Example:
    /// cell_size 80 and (250, 90) give (3, 1) before back-transform; negative positions give
    /// negative indices.
    /// </summary>
    public override Point getTouchPoint(Vector2 vec) {
        int nodex = Mathf.FloorToInt(vec.x / cell_size);
        int nodey = Mathf.FloorToInt(vec.y / cell_size);
        Vector2 transformed = table_info.direction_backModifier(new Vector2(nodex, nodey));
        return new Point(transformed);
    }

    /// <summary>
    /// A null point hides the marker, and nothing happens before init has created it.
    /// </summary>
    public override void setClickPoint(PointPtr point) {
        if(click_point != null) {
            if(point != null) {
                Point p = (Point)point;
                click_point.node.setPosition(pointToPoint((Vector2)p));
                click_point.gameObject.SetActive(true);
            } else {
                click_point.gameObject.SetActive(false);
            }
        }
    }

    public void removeHintArrow() {
        if(hint_arrow != null) {
            NGUITools.Destroy(hint_arrow.gameObject);
            hint_arrow = null;
        }
    }

    /// <summary>
    /// Creates and stores an empty FruitCell for points that have none, so the result is never
    /// null.
    /// </summary>
    public FruitCell getFruitCell(Point p) {
        if(!fruit_cells.ContainsKey(p)) {
            fruit_cells[p] = new FruitCell();
        }
        return fruit_cells[p];
    }

    /// <summary>
    /// The arrow sits midway between the swipe and target cells. Example: (2, 3) to (3, 3) gives
    /// (2.5, 3), a horizontal move that uses the table's rotation angle alone; any vertical
    /// difference adds 90 degrees.
    /// </summary>
    private void addMoveHintArrow(GameMove move) {
        removeHintArrow();
        Vector2 mass_point = new Vector2((move.swipe.x + move.to.x) * 0.5f, (move.swipe.y + move.to.y) * 0.5f);
        var arrow = createSpriteOptimised(TutorialSwipe, DrawZone.FruitZone, ZOrder.TextLayer);
        if(Mathf.Abs(move.to.y - move.swipe.y) > 0) {
            arrow.node.setRotation(90 + table_info.direction_rotationAngle);
        } else {
            arrow.node.setRotation(table_info.direction_rotationAngle);
        }
        placeTextureOnTable(arrow, mass_point);
        // Resizes the arrow to 90% of a cell after placeTextureOnTable set it to real_width, then
        // locks the aspect ratio at that size.
        arrow.sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        arrow.sprite.width = Mathf.RoundToInt(cell_size * 0.9f);
        arrow.sprite.height = Mathf.RoundToInt(cell_size * 0.9f);
        arrow.sprite.fixedAspect = true;
        hint_arrow = arrow;
    }

    /// <summary>
    /// ShowHint receives the inverse of express, so express hints are built with that flag off.
    /// </summary>
    private void _doShowHint(bool express) {
        if(hint_info != null) {
            ShowHint hint_action = new ShowHint(this, hint_info, !express);
            hint_action.show();
        }
    }

    // calculate absolute point and convert it to global vector
    public Vector2 tablePointToRealWorldSpace(Vector2 point) {
        // Converts to a position inside fruitZone, then to world space through that zone's
        // transform.
        Vector2 point1 = pointToPoint(point);
        Vector3 point2 = fruitZone.transform.TransformPoint(new Vector3(point1.x, point1.y, 0));
        return new Vector2(point2.x, point2.y);
    }

    // clear internal state   - THE MOST important method in whole program. when animation is deactivated stop all - this allows
    // to download under processed stuff even after. scene manipulations
    void OnDisable() {
        // Drops all references and the task queue, so setTable must run again before any call that
        // uses task_queue.
        stateRouter.destroy();
        table_info = null;
        game_status = null;
        level_info = null;
        task_queue = null;
    }

    // forward all StateChnage handles to inner task queue
    public override void addStateChange(StateChange state_change) {
        task_queue.addStateChange(state_change);
    }

    // This method is called by other design script
    public override void registerExtensions(List<AnimationExtension> extension) {
        // Entries that are not BasicAnimationExtension are skipped without notice.
        foreach(var ext in extension){
            var basicExtension = ext as BasicAnimationExtension;
            if(basicExtension != null)
            {
                registerExtension(basicExtension);
            }
        }
    }

    /// <summary>
    /// The extension receives this object before its init runs, and its delegates are appended
    /// after any from earlier extensions, which therefore take priority.
    /// </summary>
    public void registerExtension(BasicAnimationExtension extension) {
        // save pointer to this design manager
        extension.setAnimation(this);
        // initializes local parameters
        extension.init();

        // ask extension to register all state listeners
        extension.registerStateListeners(stateRouter);

        // save all sound listeners
        Algorithm.appendList(soundsDetonation, extension.getDetonateFruitSounds);
        Algorithm.appendList(soundsCreation, extension.getCreateFruitSounds);

        // save all creator functions in this object
        Algorithm.appendList(fruitSpriteCreators, extension.getFruitCreators);
        Algorithm.appendList(fruitColors, extension.getFruitColors);
        Algorithm.appendList(layerTextureCreators, extension.getLayerTexturesCreators);
        Algorithm.appendList(multiLayerTextureCreators, extension.getMultiLayerTexturesCreators);

        // register extension in vector
        extensions.Add(extension);
    }

    /// <summary>
    /// A null fruit, or no delegate returning a color, gives ColorDefault.
    /// </summary>
    public ScoreColor getFruitColor(Fruit fruit) {
        if(fruit == null) return ColorDefault;
        foreach(var f in fruitColors) {
            var color = f(fruit);
            if(color != null) {
                return color;
            }
        }
        return ColorDefault;
    }

    /// <summary>
    /// Returns the first non-null clip from the given list, or null when the fruit is null or no
    /// delegate matches.
    /// </summary>
    public AudioClip getFruitSound(List<FruitSound> list, Fruit fruit) {
        AudioClip result = null;
        if(fruit != null) {
            foreach(var f in list) {
                result = f(fruit);
                if(result != null) {
                    return result;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Unlike placeTextureOnTable, the position is used as given, so it must already be in
    /// draw-zone coordinates such as a pointToPoint result.
    /// </summary>
    public void placeParticle(Vector2 cell_position, TableSprite node) {
        node.node.setPosition(cell_position);
    }
}
