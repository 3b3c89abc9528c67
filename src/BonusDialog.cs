using UnityEngine;

/// <summary>
/// The reward pop-up Menu instantiates from its bonus dialog prefab: texts, the reward value with
/// its currency icon (or three booster counts), a claim button and a share button.
/// </summary>
public class BonusDialog : MonoBehaviour
{
	public tk2dTextMesh header;
	public tk2dTextMesh subHeader;
	public tk2dTextMesh getButtonText;
	public tk2dTextMesh facebookButtonText;

	// A money reward: its value and the icons, one child per Money.MoneyTypes named after it.
	public GameObject bonusGroup;
	public tk2dTextMesh bonusValue;
	public Transform bonusIcons;

	// A booster reward: the three booster counts.
	public GameObject boosterGroup;
	public tk2dTextMesh boosterValue1;
	public tk2dTextMesh boosterValue2;
	public tk2dTextMesh boosterValue3;

	public tk2dUIItem getButton;
	public tk2dUIItem facebookButton;

	public void SetHeader(string text)
	{
		SetText(header, text);
	}

	public void SetSubHeader(string text)
	{
		SetText(subHeader, text);
	}

	public void SetGetButtonText(string text)
	{
		SetText(getButtonText, text);
	}

	public void SetFacebookButtonText(string text)
	{
		SetText(facebookButtonText, text);
	}

	public void SetBonusValue(Money.MoneyTypes type, int value)
	{
		bonusGroup.SetActive(true);
		boosterGroup.SetActive(false);
		SetText(bonusValue, value.ToString());
		string iconName = type.ToString();
		foreach (Transform icon in bonusIcons)
		{
			icon.gameObject.SetActive(icon.name == iconName);
		}
	}

	public void SetBoosterValue(int a, int b, int c)
	{
		bonusGroup.SetActive(false);
		boosterGroup.SetActive(true);
		SetText(boosterValue1, a.ToString());
		SetText(boosterValue2, b.ToString());
		SetText(boosterValue3, c.ToString());
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	// Each reward gets its own instance, so a hidden dialog is done with.
	public void Hide()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	private void SetText(tk2dTextMesh mesh, string text)
	{
		mesh.maxChars = text.Length;
		mesh.text = text;
		mesh.Commit();
	}
}
