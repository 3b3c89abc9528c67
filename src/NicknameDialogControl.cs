using UnityEngine;

/// <summary>
/// Shows the player's nickname and, while the player is a mercenary, the mercenary mark.
/// </summary>
public class NicknameDialogControl : MonoBehaviour
{
	public tk2dTextMesh nickname;

	public GameObject mercenaryMark;

	private void Start()
	{
		SetupNickData();
	}

	public void SetupNickData()
	{
		string name = SAUser.GetFullName("");
		nickname.maxChars = name.Length;
		nickname.text = name;
		nickname.Commit();
		if (mercenaryMark != null)
		{
			mercenaryMark.SetActive(ServerData.IsMercenary());
		}
	}
}
