/*
 * Whenever the grid repositions, resizes this widget to wrap a one-column grid plus padding and
 * recentres the grid inside the padding. It then repositions any listed tables and updates the
 * widget's anchors.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetSizeFitGrid : MonoBehaviour {
	public UIGrid _grid;
	UIWidget _widget;

	public List<UITable> notifyTableOnResize;

	UIWidget widget {
		get {
			if (_widget == null) {
				_widget = GetComponent<UIWidget>();
			}
			return _widget;
		}
	}

	public int paddingTop;
	public int paddingBottom;
	public int paddingLeft;
	public int paddingRight;

	void Awake() {
		_grid.onReposition += onGridChanged;
	}
	
	void onGridChanged() {
		if (_grid==null) {
			return;
		}
		var gridTransform = _grid.transform;
		
		int contentWidth = (int)(_grid.cellWidth);
		// Height assumes one cell per child, e.g. 4 children at cellHeight 50 give 200; width is a
		// single cell.
		int contentHeight = (int)(_grid.cellHeight*gridTransform.childCount);
		
		UIWidget w = widget;
		w.width = contentWidth + paddingLeft + paddingRight;
		w.height = contentHeight + paddingTop + paddingBottom;
		
		Vector3 gridPosition = gridTransform.localPosition;
		// Offset by half the padding difference, e.g. left 20 and right 10 shift the grid 5 to the
		// right.
		gridPosition.x = (paddingLeft-paddingRight)*0.5f;
		gridPosition.y = (paddingBottom-paddingTop)*0.5f;
		gridTransform.localPosition = gridPosition;

		if (notifyTableOnResize != null) {
			foreach(UITable t in notifyTableOnResize) {
				if (t != null) {
					t.Reposition();
				}
			}
		}
		
		w.UpdateAnchors();
	}
}
