using UnityEngine;

/// <summary>
/// A number with its decorations inside a button. Hiding switches off the children only, so the
/// block itself stays findable with GetComponentInChildren.
/// </summary>
public class ValueBlock : MonoBehaviour
{
	public tk2dTextMesh valueText;

	public string value
	{
		get { return valueText.text; }
		set
		{
			valueText.text = value;
			valueText.Commit();
		}
	}

	public void SetVisible(bool visible)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(visible);
		}
	}
}
