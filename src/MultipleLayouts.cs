/*
 * Shows one widget from a list, chosen by a mode value converted to an index, and hides the rest.
 * Hiding goes through hideFn when it is set, or deactivates the widget otherwise. Setting layout
 * applies the change at once, and updateLayout reapplies the current mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MultipleLayouts<Type>
{
	[SerializeField] private Type _mode;
	public HideFunction hideFn;

	public delegate void HideFunction(GameObject obj);

	[SerializeField]
	private List<UIWidget> _layouts = new List<UIWidget>();

	public Type layout
	{
		get
		{
			return _mode; 
		}

		set
		{
			_mode = value;
			updateLayout();
		}
	}

	private void makeLayoutActive(UIWidget active)
	{
		foreach (var item in _layouts)
		{
			// Null entries are skipped and neither shown nor hidden.
			if (item != null)
			{
				if (ReferenceEquals(item, active))
				{
					item.gameObject.SetActive(true);
				}
				else
				{
					if (hideFn != null)
					{
						hideFn(item.gameObject);
					}
					else
					{
						item.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	public void updateLayout()
	{
		// For example, ButtonMode.DoIt converts to 2 and selects the third widget. An out-of-range
		// index leaves active null, so every widget is hidden.
		int num = Convert.ToInt32 (_mode);
		UIWidget active = null;
		if (_layouts != null && num >= 0 && num < _layouts.Count)
		{
			active = _layouts [num];
		} 
		makeLayoutActive(active);
	}
}
