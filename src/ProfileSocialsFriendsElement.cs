using UnityEngine;

/// <summary>
/// A row of the profile's friends list.
/// </summary>
public class ProfileSocialsFriendsElement : MonoBehaviour
{
	public tk2dTextMesh friendName;

	public void Init(string name)
	{
		friendName.text = name;
	}
}
