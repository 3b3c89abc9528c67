using UnityEngine;

/// <summary>
/// Added to a reward dialog's share button: a click asks for the reward to be shared, once.
/// </summary>
public class FacebookRankUpShare : MonoBehaviour
{
	private tk2dUIItem item;
	private bool shared = false;

	private void Awake()
	{
		item = GetComponent<tk2dUIItem>();
		if (item != null)
		{
			item.OnClick += OnShareClick;
		}
	}

	private void OnDestroy()
	{
		if (item != null)
		{
			item.OnClick -= OnShareClick;
		}
	}

	private void OnShareClick()
	{
		if (shared)
		{
			return;
		}
		shared = true;
		Debug.Log("FacebookRankUpShare: share requested for " + SAUser.GetFullName(""));
	}
}
