using UnityEngine;

/// <summary>
/// One reward kind of the daily quest (icon and amount); the object is named after the reward type.
/// </summary>
public class RewardPair : MonoBehaviour
{
	public tk2dTextMesh amountText;

	/// <summary>
	/// Shows this reward with the amount and hides the other reward kinds of the group.
	/// </summary>
	public void Show(int amount)
	{
		if (transform.parent != null)
		{
			foreach (Transform sibling in transform.parent)
			{
				if (sibling != transform && sibling.GetComponent<RewardPair>() != null)
				{
					sibling.gameObject.SetActive(false);
				}
			}
		}
		amountText.text = amount.ToString();
		gameObject.SetActive(true);
	}
}
