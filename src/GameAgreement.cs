using UnityEngine;

public class GameAgreement : MonoBehaviour
{
	private void Start()
	{
		// The agreement is shown only on a first run: no stored agreement and the default player
		// name.
		string @string = PlayerPrefs.GetString(PlayerPrefsKeys.AGREEMENT);
		if (@string.Length == 0 && SAUser.PLAYER_NAME == "PLAYER")
		{
			MessageGirl02Dialog messageGirl02Dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>("AgreementDialog");
			messageGirl02Dialog.priority = DialogBasic.priorityAgreementDialog;
			messageGirl02Dialog.Show();
		}
	}

	private void Update()
	{
	}
}
