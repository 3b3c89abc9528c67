// Stand-in for the 2D Toolkit UI plugin's tk2dUIToggleButton (the real plugin is not available here).
using System;
using UnityEngine;

public class tk2dUIToggleButton : MonoBehaviour
{
	public tk2dUIItem uiItem;

	[SerializeField]
	private bool isOn = true;

	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn != value)
			{
				isOn = value;
				if (OnToggle != null)
				{
					OnToggle(this);
				}
			}
		}
	}

	// A click on the button's item flips the state.
	private void OnEnable()
	{
		if (uiItem != null)
		{
			uiItem.OnClick += ButtonClick;
		}
	}

	private void OnDisable()
	{
		if (uiItem != null)
		{
			uiItem.OnClick -= ButtonClick;
		}
	}

	private void ButtonClick()
	{
		IsOn = !IsOn;
	}
}
