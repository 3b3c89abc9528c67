using UnityEngine;

/// <summary>
/// Opens a menu page by the name of its object.
/// </summary>
public static class MenuNavigateRequest
{
	public static void ShowMenu(string menuName)
	{
		GameObject page = GameObject.Find(menuName);
		MenuNavigator navigator = Object.FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
		if (page == null || navigator == null || page.GetComponent<MenuElements>() == null)
		{
			Debug.LogWarning("Menu not found: " + menuName);
			return;
		}
		navigator.SetNextmenu(page.GetComponent<MenuElements>());
	}
}
