using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the rewards of one login day, one slot each, and marks the ones received today.
/// </summary>
public class DailyRewardDialog : DialogBasic
{
	public tk2dUIItem okButton;

	public tk2dTextMesh header;

	// One slot per reward of the day; each holds a text mesh and a child named "Received" (the
	// mark shown on a received reward).
	public GameObject[] slots = new GameObject[0];

	public override void Start()
	{
		base.Start();
		okButton.OnClick += Hide;
	}

	public void setRewards(List<DailyReward> dayRewards, List<DailyReward> received)
	{
		string title = Localization.GetTranslationForWord(Localization.GetWord("DAILY_REWARD_HEADER"));
		if (dayRewards.Count > 0)
		{
			title += " " + dayRewards[0].day;
		}
		SetText(header, title);
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].SetActive(i < dayRewards.Count);
			if (i >= dayRewards.Count)
			{
				continue;
			}
			DailyReward reward = dayRewards[i];
			// Each kind of reward has its own text, e.g. DAILY_REWARD_2 for event type 2.
			SetText(slots[i].GetComponentInChildren<tk2dTextMesh>(), Localization.GetTranslationForWord(Localization.GetWord("DAILY_REWARD_" + reward.event_type)));
			Transform mark = slots[i].transform.Find("Received");
			if (mark != null)
			{
				mark.gameObject.SetActive(received.Exists((DailyReward r) => r.day == reward.day && r.event_type == reward.event_type));
			}
		}
		if (dayRewards.Count > slots.Length)
		{
			Debug.LogWarning("DailyRewardDialog: " + dayRewards.Count + " rewards but only " + slots.Length + " slots");
		}
	}

	private void SetText(tk2dTextMesh mesh, string text)
	{
		if (mesh == null)
		{
			return;
		}
		mesh.maxChars = text.Length;
		mesh.text = text;
		mesh.Commit();
	}
}
