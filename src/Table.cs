/*
 * A grid of cells stored row by row in a flat array, with one extra row allocated past height.
 * Setting direction installs delegates that map coordinates for the chosen direction, plus a
 * horizontal flag and a rotation angle. direction_widthHeight swaps sizes when the table is
 * horizontal. clone builds a table of the same size and copies every cell, the extra row included.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table
{
	public delegate Point PointModifier( Point p );

	public delegate Size SizeModifier( int w, int h );

	public delegate UnityEngine.Vector2 Vector2Modifier( UnityEngine.Vector2 p );

	public delegate void DelegateForEach( Cell cell, Point point );

	public int width;

	public int height;

	public Cell[] cells;

	[System.NonSerialized] private TableDirection _direction;

	[System.NonSerialized] public Vector2Modifier direction_modifier;

	[System.NonSerialized] public Vector2Modifier direction_backModifier;

	[System.NonSerialized] public Vector2Modifier direction_rotateAnchorPoint;

	[System.NonSerialized] public SizeModifier direction_widthHeight;

	public bool direction_horizontal;

	public float direction_rotationAngle;

	public Table( int width_, int height_ )
	{
		this.width = width_;
		this.height = height_;
		// For example, width 4 and height 3 gives 16 cells, indexed y * width + x.
		var size = width_ * ( height_ + 1 );
		this.cells = new Cell[size];
		for ( var i = 0; i < size; i++ ) this.cells[i] = new Cell();
	}

	public TableDirection direction
	{
		get { return this._direction; }
		set
		{
			this._direction = value;
			// The delegates capture the table, so they read width and height at the time they are
			// called.
			var table = this;
			if ( this.direction == TableDirection.BottomToTop )
			{
				// This flips y: with height 5, (2,0) maps to (2,4). The mapping is its own
				// inverse, so backModifier reuses it.
				this.direction_modifier = ( UnityEngine.Vector2 p ) =>
				{ return new UnityEngine.Vector2( p.x, table.height - p.y - 1 ); };
				this.direction_backModifier = this.direction_modifier;
				this.direction_rotateAnchorPoint = ( UnityEngine.Vector2 p ) => { return new UnityEngine.Vector2( p.x, -p.y ); };
				this.direction_horizontal = false;
				this.direction_rotationAngle = 180;
			}
			else if ( this.direction == TableDirection.LeftToRight )
			{
				// This swaps and mirrors both axes: with width 4 and height 3, (0,0) maps to
				// (2,3), and backModifier maps (2,3) back to (0,0).
				this.direction_modifier = ( UnityEngine.Vector2 p ) =>
				{ return new UnityEngine.Vector2( table.height - p.y - 1, table.width - p.x - 1 ); };
				this.direction_backModifier = ( UnityEngine.Vector2 p ) => { return new UnityEngine.Vector2( table.width - p.y - 1, table.height - p.x - 1 ); };
				this.direction_rotateAnchorPoint = ( UnityEngine.Vector2 p ) => { return new UnityEngine.Vector2( -p.y, -p.x ); };
				this.direction_horizontal = true;
				this.direction_rotationAngle = -90;
			}
			else if ( this.direction == TableDirection.RightToLeft )
			{
				// This swaps x and y, which is its own inverse.
				this.direction_modifier = ( UnityEngine.Vector2 p ) => { return new UnityEngine.Vector2( p.y, p.x ); };
				this.direction_backModifier = this.direction_modifier;
				this.direction_rotateAnchorPoint = ( UnityEngine.Vector2 p ) => { return new UnityEngine.Vector2( p.y, p.x ); };
				this.direction_horizontal = true;
				this.direction_rotationAngle = 90;
			}
			else
			{
				this.direction_modifier = ( UnityEngine.Vector2 p ) => { return p; };
				this.direction_backModifier = this.direction_modifier;
				this.direction_rotateAnchorPoint = ( UnityEngine.Vector2 p ) => { return p; };
				this.direction_horizontal = false;
				this.direction_rotationAngle = 0;
			}
			// Reads direction_horizontal when called, so a 4×3 size gives 3×4 for horizontal
			// directions.
			this.direction_widthHeight = ( int w, int h ) => { return table.direction_horizontal ? new Size( h, w ) : new Size( w, h ); };
		}
	}

	public Cell getCell2( int x, int y )
	{
		// y equal to height is accepted and reaches the extra row; y = 3 with width 4 gives index
		// 12 + x, still inside the 16-cell array.
		return x < 0 || y < 0 || x >= this.width || y > this.height ? null : this.cells[y * this.width + x];
	}

	public Cell getCell( Point p )
	{
		return this.getCell2( p.x, p.y );
	}


	public List<Point> getCellNeighboursPoints( Point p )
	{
		var x = p.x;
		var y = p.y;
		var result = new List<Point>();
		// Returns up to four orthogonal neighbours inside width × height, in the order left,
		// right, y+1, y-1; the extra row is never included.
		if ( x > 0 )
		{
			result.Add( new Point( x - 1, y ) );
		}
		if ( x + 1 < this.width )
		{
			result.Add( new Point( x + 1, y ) );
		}
		if ( y + 1 < this.height )
		{
			result.Add( new Point( x, y + 1 ) );
		}
		if ( y > 0 )
		{
			result.Add( new Point( x, y - 1 ) );
		}
		return result;
	}

	public void forEach( DelegateForEach fn )
	{
		// Visits column by column, x outer and y inner, and skips the extra row.
		for ( var j = 0; j < this.width; j++ )
		{
			for ( var k = 0; k < this.height; k++ )
			{
				fn( this.getCell2( j, k ), new Point( j, k ) );
			}
		}
	}

	public Table clone()
	{
		var tableCopy = new Table( this.width, this.height );
		// The copy has the same dimensions, so its length matches the source array.
		for ( int j = 0, jj = tableCopy.cells.Length; j < jj; j++ )
			this.cells[j].copyTo( tableCopy.cells[j] );
		return tableCopy;
	}
}
