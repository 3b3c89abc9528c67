using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the history of opened menu pages; pose is the index of the page on screen.
/// </summary>
public class MenuNavigator : MonoBehaviour
{
	public List<MenuElements> history = new List<MenuElements>();
	public int pose = -1;

	public MenuElements GetCurrentMenu()
	{
		if (pose >= 0 && pose < history.Count)
		{
			return history[pose];
		}
		return null;
	}

	/// <summary>
	/// Hides the current page, drops the pages ahead of it and opens the new one.
	/// </summary>
	public void SetNextmenu(MenuElements menu)
	{
		MenuElements current = GetCurrentMenu();
		if (menu == null || menu == current)
		{
			return;
		}
		if (current != null)
		{
			current.Hide();
		}
		if (pose + 1 < history.Count)
		{
			history.RemoveRange(pose + 1, history.Count - pose - 1);
		}
		history.Add(menu);
		pose = history.Count - 1;
		menu.Show();
	}

	public void OnBackBtn()
	{
		if (pose <= 0 || pose >= history.Count)
		{
			return;
		}
		history[pose].Hide();
		pose--;
		history[pose].Show();
	}
}
