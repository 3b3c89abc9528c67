using UnityEngine;

public class WhatsNewController : MonoBehaviour
{
	public tk2dTextMesh message;

	public tk2dUIItem agreementButton;

	public tk2dUIItem okButton;

	public tk2dUIItem closeButton;

	public GameObject dialog;

	public GameObject dialogInfo;

	/// <summary>
	/// The agreement and close handlers only swap which panel is visible; OK stores the accepted
	/// agreement. += keeps any existing handlers.
	/// </summary>
	private void Start()
	{
		dialogInfo.SetActive(false);
		agreementButton.OnClick += delegate
		{
			dialog.SetActive(false);
			dialogInfo.SetActive(true);
		};
		closeButton.OnClick += delegate
		{
			dialog.SetActive(true);
			dialogInfo.SetActive(false);
		};
		okButton.OnClick += delegate
		{
			PlayerPrefs.SetString(PlayerPrefsKeys.AGREEMENT, "1");
			PlayerPrefs.Save();
		};
	}
}
