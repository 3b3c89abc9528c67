/*
 * Shows a dialog for entering a crystal bid, validated by CheckEnteredNumber against the balance
 * and the minimum bid crystalsMin. On Android it shifts the dialog while the field has focus. It
 * shares the localized error line and the back button handling of the other input dialogs.
 */
using UnityEngine;

public class TerritoryBidDialog : DialogBasic
{
	[SerializeField]
	private tk2dUIItem m_BackButton;

	[SerializeField]
	private tk2dCameraAnchor m_Anchor;

	public tk2dUIItem button;

	public tk2dUITextInput crystalsInput;

	public tk2dTextMesh crystalsText;

	public tk2dTextMesh crystalsMinText;

	public int crystalsMin;

	public tk2dTextMesh errormesh;

	public Vector3 focusPosition;

	private Vector3 startPosition;

	public int maxNicknameLength = 10;

	protected override void Update()
	{
		base.Update();
		if (SniperArena.inputType == SniperArena.InputType.Android)
		{
			if (crystalsInput.IsFocus)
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
		crystalsInput.maxCharacterLength = maxNicknameLength;
		startPosition = dialog.transform.localPosition;
		m_Anchor.AnchorCamera = dialogCamera.GetComponent<Camera>();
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

	/// <summary>
	/// Returns 1 for a valid bid and 0 after showing an error. It returns -1 when the bid exceeds
	/// the crystal balance; that case shows no error and leaves the reaction to the caller. Empty
	/// input is first replaced by "0".
	/// </summary>
	public int CheckEnteredNumber()
	{
		if (crystalsInput.Text.Length == 0)
		{
			crystalsInput.Text = "0";
		}
		int result;
		if (!int.TryParse(crystalsInput.Text, out result))
		{
			SetError("GIFT_ERROR_NOT_NUMBER");
			return 0;
		}
		if (int.Parse(crystalsInput.Text) > Money.Cry)
		{
			return -1;
		}
		// With crystalsMin 100, "50" gets the minimum-bid error, and so does the "0" that replaces
		// an empty field.
		if (int.Parse(crystalsInput.Text) < crystalsMin)
		{
			SetError("TERRITORY_BID_ERROR_2");
			return 0;
		}
		OffError();
		return 1;
	}
}
