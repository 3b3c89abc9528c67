/*
 * Shows a dialog for gifting dollars and crystals, where each amount is capped by both the current
 * balance and the user's gift allowance. Start shows the smaller of the two for each currency.
 * CheckEnteredNumber validates both fields together with one shared error line. On Android the
 * dialog shifts by focusPosition while either field has focus. The back button is handled as in
 * the other input dialogs.
 */
using System;
using System.Linq;
using UnityEngine;

public class TransferGiftDialog : DialogBasic
{
	[SerializeField]
	private tk2dUIItem m_BackButton;

	[SerializeField]
	private tk2dCameraAnchor m_Anchor;

	public tk2dUIItem button;

	public tk2dUITextInput dollarsInput;

	public tk2dUITextInput crystalsInput;

	public tk2dTextMesh dollarsText;

	public tk2dTextMesh crystalsText;

	public tk2dTextMesh errormesh;

	public Vector3 focusPosition;

	private Vector3 startPosition;

	public int maxNicknameLength = 10;

	protected override void Update()
	{
		base.Update();
		if (SniperArena.inputType == SniperArena.InputType.Android)
		{
			// Focus in either field triggers the shift, since both fields sit in the same dialog.
			if (dollarsInput.IsFocus || crystalsInput.IsFocus)
			{
				dialog.transform.localPosition = startPosition + focusPosition;
			}
			else
			{
				dialog.transform.localPosition = startPosition;
			}
		}
	}

	public override void Start()
	{
		base.Start();
		dollarsInput.maxCharacterLength = maxNicknameLength;
		crystalsInput.maxCharacterLength = maxNicknameLength;
		startPosition = dialog.transform.localPosition;
		m_Anchor.AnchorCamera = dialogCamera.GetComponent<Camera>();
		// With 300 dollars and a 500 dollar allowance, the label reads the translated DOLLARS word
		// followed by ": 300".
		dollarsText.text = Localization.GetTranslationForWord(Localization.GetWord("DOLLARS")) + ": " + Math.Min(Money.Dollars, SAUser.gift_dollars);
		dollarsText.Commit();
		crystalsText.text = Localization.GetTranslationForWord(Localization.GetWord("CRYSTALS")) + ": " + Math.Min(Money.Cry, SAUser.gift_crystals);
		crystalsText.Commit();
	}

	public void SetError(string textkey)
	{
		errormesh.GetComponent<Renderer>().enabled = true;
		errormesh.text = Localization.GetTranslationForWord(Localization.GetWord(textkey));
		errormesh.Commit();
	}

	public void OffError()
	{
		errormesh.GetComponent<Renderer>().enabled = false;
		errormesh.text = string.Empty;
		errormesh.Commit();
	}

	private void Awake()
	{
		m_BackButton.gameObject.SetActive(true);
		m_BackButton.OnClick += delegate
		{
			Hide();
			m_BackButton.gameObject.SetActive(false);
		};
	}

	public override void Show()
	{
		base.Show();
	}

	public override void SetShowed()
	{
		m_BackButton.gameObject.SetActive(true);
		base.SetShowed();
	}

	private void EnableButton(bool enabled)
	{
	}

	private void FixedUpdate()
	{
		if (state == State.Showed)
		{
			int result;
			EnableButton(dollarsInput.Text.Length > 0 && int.TryParse(dollarsInput.Text, out result));
			EnableButton(crystalsInput.Text.Length > 0 && int.TryParse(crystalsInput.Text, out result));
		}
	}

	/// <summary>
	/// Empty fields become "0", so sending only one currency is allowed. Each amount must be from
	/// zero up to both the gift allowance and the balance.
	/// </summary>
	public bool CheckEnteredNumber()
	{
		if (dollarsInput.Text.Length == 0)
		{
			dollarsInput.Text = "0";
		}
		if (crystalsInput.Text.Length == 0)
		{
			crystalsInput.Text = "0";
		}
		int result;
		if (!int.TryParse(dollarsInput.Text, out result))
		{
			SetError("GIFT_ERROR_NOT_NUMBER");
			return false;
		}
		// If either field fails to parse, for example "1.5" or a value beyond the int range, the
		// same not-a-number error is shown.
		if (!int.TryParse(crystalsInput.Text, out result))
		{
			SetError("GIFT_ERROR_NOT_NUMBER");
			return false;
		}
		// Each amount must pass all six limits: with a 500 allowance and 300 dollars, 400 fails
		// against the balance while 300 passes.
		if (int.Parse(dollarsInput.Text) < 0 || int.Parse(crystalsInput.Text) < 0 || int.Parse(dollarsInput.Text) > SAUser.gift_dollars || int.Parse(crystalsInput.Text) > SAUser.gift_crystals || int.Parse(dollarsInput.Text) > Money.Dollars || int.Parse(crystalsInput.Text) > Money.Cry)
		{
			SetError("GIFT_ERROR");
			return false;
		}
		OffError();
		return true;
	}
}
