using UnityEngine;

/// <summary>
/// One menu page. The page object stays active (so GameObject.Find can reach it by its name) and
/// MenuNavigator shows or hides its children and its background.
/// </summary>
public class MenuElements : MonoBehaviour
{
	public Transform background;

	void Start()
	{
		// Pages start hidden unless the navigator has already made this one current. A background
		// shared with the current page is left alone.
		MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
		if (navigator == null || navigator.GetCurrentMenu() != this)
		{
			SetContentActive(false, false);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		SetContentActive(true, true);
	}

	public void Hide()
	{
		SetContentActive(false, true);
	}

	void SetContentActive(bool value, bool withBackground)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(value);
		}
		if (withBackground && background != null)
		{
			background.gameObject.SetActive(value);
		}
	}
}
