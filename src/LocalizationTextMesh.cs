using UnityEngine;

/// <summary>
/// Writes the translation of key into the text mesh on this object, again on
/// Localization.OnRefresh. Disable it to set the text by hand.
/// </summary>
public class LocalizationTextMesh : MonoBehaviour
{
	public string key;

	void OnEnable()
	{
		Localization.OnRefresh += Apply;
		Apply();
	}

	void OnDisable()
	{
		Localization.OnRefresh -= Apply;
	}

	void Apply()
	{
		tk2dTextMesh mesh = GetComponent<tk2dTextMesh>();
		if (mesh != null && !string.IsNullOrEmpty(key))
		{
			mesh.text = Localization.GetTranslationForWord(Localization.GetWord(key));
		}
	}
}
