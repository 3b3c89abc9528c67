using UnityEngine;

/// <summary>
/// Tells the player a purchase failed for lack of crystals or dollars. The menu scene may hold
/// one; otherwise the first use makes it.
/// </summary>
public class MenuNotEnoughMoney : MonoBehaviour
{
	private static MenuNotEnoughMoney instance;

	public static MenuNotEnoughMoney Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<MenuNotEnoughMoney>();
			}
			if (instance == null)
			{
				instance = new GameObject("MenuNotEnoughMoney").AddComponent<MenuNotEnoughMoney>();
			}
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	public void NotEnoughCrystals()
	{
		ShowMessage("NOT_ENOUGH_CRYSTALS");
	}

	public void NotEnoughDollars()
	{
		ShowMessage("NOT_ENOUGH_DOLLARS");
	}

	private void ShowMessage(string textKey)
	{
		MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
		dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("NOT_ENOUGH_MONEY_HEADER")));
		dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord(textKey)));
		dialog.Show();
	}
}
