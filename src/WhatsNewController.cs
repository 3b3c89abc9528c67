using System;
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
	/// Both handlers only swap which panel is visible; Combine keeps any existing handlers.
	/// </summary>
	private void Start()
	{
		dialogInfo.SetActive(false);
		agreementButton.OnClick = (Action)Delegate.Combine(agreementButton.OnClick, (Action)delegate
		{
			dialog.SetActive(false);
			dialogInfo.SetActive(true);
		});
		closeButton.OnClick = (Action)Delegate.Combine(closeButton.OnClick, (Action)delegate
		{
			dialog.SetActive(true);
			dialogInfo.SetActive(false);
		});
	}
}
