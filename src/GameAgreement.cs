/*
 * At startup, opens the agreement dialog at its own priority when no agreement is stored yet and
 * the player name is still "PLAYER".
 */
using UnityEngine;

public class GameAgreement : MonoBehaviour
{
	private void Start()
	{
		string agreement = PlayerPrefs.GetString(PlayerPrefsKeys.AGREEMENT);
		if (agreement.Length == 0 && SAUser.PLAYER_NAME == "PLAYER")
		{
			MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>("AgreementDialog");
			dialog.priority = DialogBasic.priorityAgreementDialog;
			dialog.Show();
		}
	}

	private void Update()
	{
	}
}
