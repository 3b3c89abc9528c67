using UnityEngine;

/// <summary>
/// The thermal scope button's battery mask: the mask grows over the button as battery time is used.
/// </summary>
public class SpecialButton : MonoBehaviour
{
	public Transform mask;

	private Vector3 fullScale = Vector3.one;

	void Awake()
	{
		if (mask != null)
		{
			fullScale = mask.localScale;
		}
	}

	public void SetMask(float worktime, float workedtime)
	{
		float used = (worktime > 0f) ? workedtime / worktime : 1f;
		used = (used < 0f) ? 0f : ((used > 1f) ? 1f : used);
		if (mask != null)
		{
			mask.localScale = new Vector3(fullScale.x, fullScale.y * used, fullScale.z);
		}
	}
}
