using UnityEngine;

/// <summary>
/// The profile page root: asks the server for the profile of player and redraws the open profile
/// sections (their OnEnable reads PlayerProfile) when it arrives.
/// </summary>
public class ProfileMenuElement : MonoBehaviour
{
	// Id of the player whose profile is shown.
	public static int player;

	void OnEnable()
	{
		if (SocketServerLink.Instance != null)
		{
			SocketServerLink.Instance.OnPlayerProfileReceived += Refresh;
			SocketServerLink.Instance.GetPlayerProfile(player);
		}
	}

	void OnDisable()
	{
		if (SocketServerLink.Instance != null)
		{
			SocketServerLink.Instance.OnPlayerProfileReceived -= Refresh;
		}
	}

	/// <summary>
	/// Redraws the sections from the local data at once and asks the server for fresh data.
	/// </summary>
	public void Init()
	{
		Refresh();
		if (SocketServerLink.Instance != null)
		{
			SocketServerLink.Instance.GetPlayerProfile(player);
		}
	}

	void Refresh()
	{
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(false);
				child.gameObject.SetActive(true);
			}
		}
	}
}
