/*
 * Lets the player type a numeric user ID in a dialog and reports input problems through a
 * localized error line. CheckEnteredNumber is the validation entry point: it shows an error and
 * returns false for empty or non-integer text, and clears the error on success. The back button is
 * hidden while the dialog is showing, made active once SetShowed runs, and hidden again when it
 * closes the dialog.
 */
using UnityEngine;

public class FriendsSearchDialog : DialogBasic
{
	[SerializeField]
	private tk2dUIItem m_BackButton;

	[SerializeField]
	private tk2dCameraAnchor m_Anchor;

	public tk2dUIItem button;

	public tk2dUITextInput UserInput;

	public tk2dTextMesh errormesh;

	public Vector3 focusPosition;

	private Vector3 startPosition;

	public int maxNicknameLength = 10;

	protected override void Update()
	{
		base.Update();
		if (SniperArena.inputType == SniperArena.InputType.Android)
		{
			// On Android the dialog is offset by focusPosition while the field has focus, and
			// returns to the position captured in Start otherwise.
			if (UserInput.IsFocus)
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
		UserInput.maxCharacterLength = maxNicknameLength;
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
		// += keeps any handlers already on the button; the back button hides itself so it
		// cannot be clicked again during the hide.
		m_BackButton.OnClick += delegate
		{
			Hide();
			m_BackButton.gameObject.SetActive(false);
		};
	}

	public override void Show()
	{
		m_BackButton.gameObject.SetActive(false);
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
			EnableButton(UserInput.Text.Length > 0 && int.TryParse(UserInput.Text, out result));
		}
	}

	public bool CheckEnteredNumber()
	{
		if (UserInput.Text.Length == 0)
		{
			SetError("USER_ID_ERROR_EMPTY");
			return false;
		}
		int result;
		// Text such as "12a", or a number beyond the int range, fails TryParse and gets the
		// not-a-number error.
		if (!int.TryParse(UserInput.Text, out result))
		{
			SetError("USER_ID_ERROR_NOT_NUMBER");
			return false;
		}
		OffError();
		return true;
	}
}
