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
		var _tr = _grid.transform;
		
		int _cc = (int)(_grid.cellWidth);
		int _cr = (int)(_grid.cellHeight*_tr.childCount);
		
		UIWidget w = widget;
		w.width = _cc + paddingLeft + paddingRight;
		w.height = _cr + paddingTop + paddingBottom;
		
		Vector3 _lp = _tr.localPosition;
		_lp.x = (paddingLeft-paddingRight)*0.5f;
		_lp.y = (paddingBottom-paddingTop)*0.5f;
		_tr.localPosition = _lp;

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
