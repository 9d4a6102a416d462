/*
 * Builds the board's mesh as quads in private vertex, UV and colour lists, and copies them into
 * NGUI's buffers each time the widget fills. createNormalTable walks every cell plus a one-cell
 * ring around the board. It draws a checkered tile for each showable cell, and for each other cell
 * it draws edge strips and corner pieces picked from which neighbours are showable.
 * createInvertedTable instead covers every cell not in the show list with a tutorial fill, then
 * adds four filler rectangles around the board. TableTextures holds static piece definitions that
 * map a rectangle inside a 100-unit cell to a rectangle in a 500-pixel texture; both create
 * methods must run before the fill for anything to appear.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("valnoTro/Table Renderer/Table Renderer")][ExecuteInEditMode]
// Renders the game table as an NGUI widget.
public class TableRenderer : TableRendererBase {

	public TableTextures tableTextures;                         // Set up in the Unity Inspector
	private int cell_width;                                     // Width of one cell in pixels
	private Table table;                                        // Table being drawn, also used for its direction methods
	private Texture tex;

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		// NGUI's buffers may already hold other geometry, so the count before appending is the
		// index where this widget's vertices begin; onPostFill receives it.
		int overlayStartPoint = verts.size;

		// The three lists stay the same length because every draw method adds exactly four entries
		// to each, so one index walks all of them.
		for (int i = 0; i < this.verts.size; i++)
		{
			verts.Add(this.verts[i]);
			uvs.Add(this.uvs[i]);
			cols.Add(this.cols[i]);
		}

		if (onPostFill != null)
		{
			onPostFill(this, overlayStartPoint, verts, uvs, cols);
		}
	}

	// NGUI
	private BetterList<Vector3> verts = new BetterList<Vector3>();
	private BetterList<Vector2> uvs = new BetterList<Vector2>();
	private BetterList<Color> cols = new BetterList<Color>();

	// Calculates the position of the sprite being drawn in its final destination in the world. Width is in pixels.
	Vector4 spriteDrawingDimensions(Vector2 p, TableTextures.TablePiece img) {
		// Width of a single cell in LOCAL space
		float cell = cell_width;
		// Width of a pixel in LOCAL space
		float pixel = cell / TableTextures.Cell;
		// X,y are the dimensions of the final drawn rect for the sprite in pixels.
		float x = Mathf.Round(cell_width * p.x + img.cellRect.x * pixel);
		// cellRect is in 100-unit cell space and is scaled by pixel. Example: cell_width 80 gives
		// pixel 0.8; p (2,3) with cellRect (20,0,60,20) gives x = round(160+16) = 176 and y =
		// round(240+0) = 240.
		float y = Mathf.Round(cell_width * p.y + img.cellRect.y * pixel);

		// The far edges grow from the already rounded near edges. In the example, x2 =
		// round(176+48) = 224 and y2 = round(240+16) = 256, so each piece lands on whole pixels.
		float  x2 = Mathf.Round(x + img.cellRect.z * pixel);
		float  y2 = Mathf.Round(y + img.cellRect.w * pixel);

		return new Vector4(x, y, x2, y2);
	}

	// Calculates the texture rect of the sprite being drawn.
	Vector4 spriteDrawingUVs(TableTextures.TablePiece img) {
		// textureRect holds pixel corners in the 500-pixel texture, so this scales them into 0..1
		// UVs; for example 200 becomes 0.4.
		float onePixelSize = 1f / TableTextures.TextureSize;
		return img.textureRect * onePixelSize;
	}

	/// <summary>
	/// offset is set only by createInvertedTable; drawBorder adds it to every vertex so that grid
	/// quads line up with the tutorial overlay.
	/// </summary>
	Vector2 offset = Vector2.zero;
	void drawBorder(TableTextures.TablePiece img_n, float x, float y){
		// The grid position goes through the table's direction_modifier before it is scaled, so
		// the drawn cell follows whatever mapping the table applies.
		Vector2 p = table.direction_modifier(new Vector2(x, y));
		Vector4 spriteSize = spriteDrawingDimensions(p, img_n);
		Vector4 uvs2 = spriteDrawingUVs(img_n);

		// The corners go in the order (x,y), (x,w), (z,w), (z,y), and the UVs below use the same
		// order, so each vertex gets the matching texture corner.
		verts.Add(new Vector3(spriteSize.x + offset.x, spriteSize.y + offset.y));
		verts.Add(new Vector3(spriteSize.x + offset.x, spriteSize.w + offset.y));
		verts.Add(new Vector3(spriteSize.z + offset.x, spriteSize.w + offset.y));
		verts.Add(new Vector3(spriteSize.z + offset.x, spriteSize.y + offset.y));

		uvs.Add(new Vector2(uvs2.x, uvs2.y));
		uvs.Add(new Vector2(uvs2.x, uvs2.w));
		uvs.Add(new Vector2(uvs2.z, uvs2.w));
		uvs.Add(new Vector2(uvs2.z, uvs2.y));

		// All four vertices take the widget's colour, so the widget's tint and alpha apply evenly
		// to the quad.
		Color col = color;
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
	}

	/// <summary>
	/// Unlike drawBorder, v is already a local rectangle, so no cell scaling or offset is applied.
	/// </summary>
	void drawFiller(TableTextures.TablePiece img_n, Vector4 v){
		Vector4 uvs2 = spriteDrawingUVs(img_n);

		verts.Add(new Vector3(v.x,v.y));
		verts.Add(new Vector3(v.x,v.w));
		verts.Add(new Vector3(v.z,v.w));
		verts.Add(new Vector3(v.z,v.y));

		uvs.Add(new Vector2(uvs2.x, uvs2.y));
		uvs.Add(new Vector2(uvs2.x, uvs2.w));
		uvs.Add(new Vector2(uvs2.z, uvs2.w));
		uvs.Add(new Vector2(uvs2.z, uvs2.y));

		Color col = color;
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
	}

	protected override void OnStart(){
		base.OnStart();
		MakePixelPerfect();
	}

	bool isShowableCell(int x, int y){ 
		// A null cell counts as not showable, so coordinates that have no cell are drawn as empty
		// space.
		Cell c1 = table.getCell2(x, y);
		return c1 != null && c1.showable;
	}

	// Creates the tutorial's inverted table using the show_points coordinates and drawing it with bounds calculated by the table widget (scene_background)
	public void createInvertedTable(Table table, int cell_width, List<Point> show_points, UIWidget scene_background, BasicAnimation basic_animation){
		// The dictionary is used only as a set for fast lookups; a repeated point collapses into
		// one entry.
		var show_points_d = new Dictionary<Point, int>();

		foreach(var p2 in show_points){
			show_points_d[p2] = 1;
		}

		// The overlay samples the tutorial sprite's texture rather than the board texture.
		tex = tableTextures.tutorialSprite.texture;

		mainTexture = tex;

		int width = table.width;
		int height = table.height;

		this.table = table;
		this.cell_width = cell_width; 
		// Display width, note that width sets the rendering width of the mesh
		Vector3[] corners = basic_animation.tableRendererWidget.worldCorners;
		// Corner 0 of the renderer widget is turned into this transform's local space, and half
		// the background size is added to it. The result is the local origin of cell (0,0), which
		// all border quads and fillers use.
		Vector3 scene = transform.InverseTransformVector(corners[0]);
		offset = new Vector2(scene.x + scene_background.width * 0.5f, scene.y + scene_background.height * 0.5f);

		// bottom right point
		Vector2 br = new Vector2(offset.x + cell_width * width, offset.y + cell_width * height);

		// Cells in the show list are skipped, which leaves holes in the fill through which the
		// board underneath stays visible.
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				Point point = new Point(x, y);
				if(!show_points_d.ContainsKey(point))
					drawBorder(TableTextures.TutorialFill, x, y);
			}
		}

		// These four rectangles cover the strip left of the board, the area below it, the area
		// above it and the strip right of it, out to the background's width and height. Together
		// with the cell fills they darken everything outside the shown cells.
		drawFiller(TableTextures.TutorialFill, new Vector4(0, 0, offset.x, scene_background.height));
		drawFiller(TableTextures.TutorialFill, new Vector4(offset.x, 0, br.x, offset.y));
		drawFiller(TableTextures.TutorialFill, new Vector4(offset.x, br.y, br.x, scene_background.height));
		drawFiller(TableTextures.TutorialFill, new Vector4(br.x, 0, scene_background.width, scene_background.height));
	}

	void prepairTextures()
	{
		tex = tableTextures.tableSprite.texture;
		mainTexture = tex;
	}

	// Creates the table by way of NGUI overlay and atlas sprites
	public void createNormalTable(Table table, int cell_width, bool holes_inside){
		// A null table returns before the texture is switched, so the widget keeps its previous
		// texture.
		if(table == null) return;

		prepairTextures();


		int width = table.width;
		int height = table.height;
	
		this.table = table;
		this.cell_width = cell_width;



		// The four neighbour directions are rotated by the table, so 'top' and the others follow
		// the board's orientation when neighbours are tested.
		Point top = new Point(table.direction_rotateAnchorPoint(new Point(0, 1)));
		Point bottom = new Point(table.direction_rotateAnchorPoint(new Point(0, -1)));
		Point right = new Point(table.direction_rotateAnchorPoint(new Point(1, 0)));
		Point left = new Point(table.direction_rotateAnchorPoint(new Point(-1, 0)));

		// The loops run from -1 to width and height inclusive, so a ring of cells outside the
		// board can receive border pieces.
		for (int x = -1; x <= width; x++)
		{
			for (int y = -1; y <= height; y++)
			{
				// With holes_inside false, every cell inside the board gets a tile even when it is
				// not showable, and only the outer ring gets borders. The parity picks the
				// texture: (1,1) gives ActiveOdd and (1,2) gives ActiveEven.
				if (isShowableCell(x, y) || ( !holes_inside && y != -1 && x != -1 && y != height && x != width )) {
					var img_n = ((x + y) % 2 == 0)? TableTextures.ActiveOdd : TableTextures.ActiveEven;
					drawBorder(img_n, x, y);
				}
				else 
				{
					// For a cell that is not drawn, the showable state of its four side neighbours
					// and four diagonal neighbours decides which border pieces go on it.
					bool tp = isShowableCell(x + top.x,    y + top.y);
					bool bt = isShowableCell(x + bottom.x, y + bottom.y);
					bool rt = isShowableCell(x + right.x,  y + right.y);
					bool lt = isShowableCell(x + left.x,   y + left.y);

					bool ltbt = isShowableCell(x + left.x  + bottom.x, y + left.y  + bottom.y);
					bool rtbt = isShowableCell(x + right.x + bottom.x, y + right.y + bottom.y);
					bool ltup = isShowableCell(x + left.x  + top.x,    y + left.y  + top.y);
					bool rtup = isShowableCell(x + right.x + top.x,    y + right.y + top.y);

					// A showable cell on one side gets an edge strip. At each end of that strip
					// the corner piece is chosen this way: innerBorder if the adjacent side is
					// also showable, otherwise an sBorder or aBorder piece depending on whether
					// the diagonal cell is showable.
					if (tp) {
						drawBorder(TableTextures.topBorder.S, x, y);
						if (lt)
							drawBorder(TableTextures.innerBorder.WN, x, y);
						if(!lt){
							if(!ltup) 
								drawBorder(TableTextures.aBorder.SW, x, y);
							else 
								drawBorder(TableTextures.sBorder.SW, x, y);
						}
						
						if(!rt){
							if(!rtup) drawBorder(TableTextures.aBorder.SE, x, y);
							else drawBorder(TableTextures.sBorder.SE, x, y);
						}
					}

					// This handles the left-hand neighbour the same way, turned a quarter turn.
					if (lt) {
						drawBorder(TableTextures.topBorder.E, x, y);
						if (bt)
							drawBorder(TableTextures.innerBorder.SW, x, y);
						if(!bt){
							if(!ltbt) 
								drawBorder(TableTextures.aBorder.ES, x, y);
							else 
								drawBorder(TableTextures.sBorder.ES, x, y);
						}
						
						if(!tp){
							if(!ltup) 
								drawBorder(TableTextures.aBorder.EN, x, y);
							else 
								drawBorder(TableTextures.sBorder.EN, x, y);
						}
					}

					// This handles the bottom neighbour the same way.
					if (bt) {
						drawBorder(TableTextures.topBorder.N, x, y);
						if (rt)
							drawBorder(TableTextures.innerBorder.ES, x, y);
						if(!rt){
							if(!rtbt) 
								drawBorder(TableTextures.aBorder.NE, x, y);
							else 
								drawBorder(TableTextures.sBorder.NE, x, y);
						}
						
						if(!lt){
							if(!ltbt) 
								drawBorder(TableTextures.aBorder.NW, x, y);
							else 
								drawBorder(TableTextures.sBorder.NW, x, y);
						}
					}

					// This handles the right-hand neighbour the same way.
					if (rt) {
						drawBorder(TableTextures.topBorder.W, x, y);
						if (tp)
							drawBorder(TableTextures.innerBorder.NE, x, y);
						if(!tp){
							if(!rtup) drawBorder(TableTextures.aBorder.WN, x, y);
							else drawBorder(TableTextures.sBorder.WN, x, y);
						}
						
						if(!bt){
							if(!rtbt) drawBorder(TableTextures.aBorder.WS, x, y);
							else drawBorder(TableTextures.sBorder.WS, x, y);
						}
					}

					// When neither side is showable but the diagonal is, only a small outer corner
					// is drawn, so the board's convex corners still get an edge.
					if(!bt && !lt && ltbt ) drawBorder(TableTextures.outerAngle.NE, x, y);
					if(!bt && !rt && rtbt) drawBorder(TableTextures.outerAngle.WN, x, y);
					if(!tp && !lt && ltup) drawBorder(TableTextures.outerAngle.ES, x, y);
					if(!tp && !rt && rtup) drawBorder(TableTextures.outerAngle.SW, x, y);
				}
			}
		}
	}
}
// Class containing the pieces when drawing the table
public class TableTextures : MonoBehaviour {
	/// <summary>
	/// These values match the 500-pixel size used by spriteDrawingUVs and the 100-unit cell assumed
	/// by spriteDrawingDimensions.
	/// </summary>
	public const float TextureSize = 500f;
	public const float Cell = 100f;
	public const float Angle = 20f;

	[Header("Sprites")]
	public Sprite tableSprite;
	public Sprite tutorialSprite;

	// X,y is the BOTTOM LEFT corner of a rectangle, Z,w is the dimension of the rectangle (width,height). They are all in map coordinates. Map coordinates: 500x500 where 0,0 = bottom left
	// Internal storage for cellRect
	static Vector4 FullCell      = new Vector4(0, 0, 100, 100);

	// Cell coordinate constants for use when specifying Cell's position
	static Vector4 OneFix        = new Vector4(1, 1, -1, -1);

	/// <summary>
	/// These are cell coordinates in the texture grid; TablePiece multiplies them by Cell, so c22
	/// starts at pixel (200,200).
	/// </summary>
	static Vector2 c11 = new Vector2(1,1);
	static Vector2 c21 = new Vector2(2,1);
	static Vector2 c22 = new Vector2(2,2);

	// this class describes a piece inside a cell and its place in the texture
	// cellRect holds [x offset, y offset, width, height] inside the cell
	public class TablePiece {
		public Vector4 cellRect;
		public Vector4 textureRect;

		/// <summary>
		/// Example: FullCell with c11 and add_ones gives cell_cord (100,100) and textureRect
		/// (100,100,200,200), which OneFix turns into (101,101,199,199). This keeps sampling one
		/// pixel inside the cell's edges.
		/// </summary>
		public TablePiece(Vector4 cell, Vector2 cell_cord, bool add_ones = false){
			cellRect = cell;
			cell_cord *= Cell;
			Vector2 cord = new Vector2(cell_cord.x + cell.x, cell_cord.y + cell.y);
			// Unlike cellRect, which stores a size, textureRect stores min and max corners, so
			// spriteDrawingUVs can scale it directly.
			textureRect = new Vector4(cord.x, cord.y, cord.x + cell.z, cord.y + cell.w);
			
			if(add_ones)
			{
				textureRect += OneFix;
			}
		}
	}

	public static TablePiece ActiveOdd 		= new TablePiece(FullCell, c11, true);
	public static TablePiece ActiveEven	      	= new TablePiece(FullCell, c21, true);
	/// <summary>
	/// The tutorial fill samples the whole cell at texture position (0,0).
	/// </summary>
	public static TablePiece TutorialFill           = new TablePiece(FullCell, new Vector2(0,0), true);

	/// <summary>
	/// These are 20x20 squares at the four corners of a cell, matching Angle.
	/// </summary>
	static Vector4 AngleTopLeft  = new Vector4(0, 80, 20, 20);
	static Vector4 AngleTopRight = new Vector4(80,80, 20, 20);
	static Vector4 AngleBottomRight = new Vector4(80, 0, 20, 20);
	static Vector4 AngleBottomLeft = new Vector4(0, 0, 20, 20);

	public class Single {
		/// <summary>
		/// All four strips come from cell (2,2). N runs along the cell's bottom edge and S along
		/// its top, each 60 long, placed between the 20-unit corners.
		/// </summary>
		public TablePiece N = new TablePiece(new Vector4(20, 00, 60, 20), c22);
		public TablePiece E = new TablePiece(new Vector4(00, 20, 20, 60), c22);
		public TablePiece W = new TablePiece(new Vector4(80, 20, 20, 60), c22);
		public TablePiece S = new TablePiece(new Vector4(20, 80, 60, 20), c22);
	}

	public class Corner {

		public TablePiece NE, WN, ES, SW;
	}

	public class CornerDouble {
		public TablePiece NE, EN, WN, NW, ES, SE, SW, WS;

	}

	// Inner border corners
	static TableTextures.Corner createInnerAngle
		{ get { return new TableTextures.Corner(){
			NE = new TablePiece(AngleTopRight, c22), 
			WN = new TablePiece(AngleTopLeft, c22), 
			ES = new TablePiece(AngleBottomRight, c22), 
			SW = new TablePiece(AngleBottomLeft, c22)
		};}
	}

	// Outer border corners
	static TableTextures.Corner createOuterAngle
		{ get { return new TableTextures.Corner(){
			NE = new TablePiece(AngleBottomLeft, new Vector2(4, 4)), 
			WN = new TablePiece(AngleBottomRight, new Vector2(0,4)), 
			ES = new TablePiece(AngleTopLeft, new Vector2(4,0)), 
			SW = new TablePiece(AngleTopRight, new Vector2(0,0))
		};}
	}
	
	// "A" border pieces
	static TableTextures.CornerDouble createABorder
		{ get { return new TableTextures.CornerDouble(){
			NE = new TablePiece(AngleBottomRight, new Vector2(3, 4)),
			WS = new TablePiece(AngleBottomRight, new Vector2(0, 1)),
			WN = new TablePiece(AngleTopRight, new Vector2(0, 3)),
			SE = new TablePiece(AngleTopRight, new Vector2(3, 0)),

			ES = new TablePiece(AngleBottomLeft, new Vector2(4, 1)),
			NW = new TablePiece(AngleBottomLeft, new Vector2(1, 4)),
			EN = new TablePiece(AngleTopLeft, new Vector2(4, 3)),
			SW = new TablePiece(AngleTopLeft, new Vector2(1, 0))
		};}
	}
	
	// "S" border pieces
	static TableTextures.CornerDouble createSBorder
		{ get { return new TableTextures.CornerDouble(){
			NE = new TablePiece(AngleBottomRight, new Vector2(2, 4)),
			WS = new TablePiece(AngleBottomRight, new Vector2(0, 2)),
			WN = new TablePiece(AngleTopRight, new Vector2(0, 2)),
			SE = new TablePiece(AngleTopRight, new Vector2(2, 0)),
			
			ES = new TablePiece(AngleBottomLeft, new Vector2(4, 2)),
			NW = new TablePiece(AngleBottomLeft, new Vector2(2, 4)),
			EN = new TablePiece(AngleTopLeft, new Vector2(4, 2)),
			SW = new TablePiece(AngleTopLeft, new Vector2(2, 0))
		};}
	}
	
	/// <summary>
	/// These static fields are set once; each create getter builds a new set of pieces every time
	/// it is read, but each is read only here.
	/// </summary>
	public static TableTextures.Single topBorder = new TableTextures.Single();
	public static TableTextures.Corner outerAngle = createOuterAngle;
	public static TableTextures.Corner innerBorder = createInnerAngle;
	public static TableTextures.CornerDouble aBorder = createABorder;
	public static TableTextures.CornerDouble sBorder = createSBorder;
}
