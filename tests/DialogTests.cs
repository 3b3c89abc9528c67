/*
 * Checks the dialog prefabs: the shared show and hide state machine, the yes/no dialog's handlers,
 * the input checks of the friend search, gift and territory bid dialogs, and the server picker.
 * Begin restarts the scenes and builds the dialog camera with the given dollar and crystal
 * balances. State reads DialogBasic's private state field by reflection, so the tests can follow
 * the animation phases frame by frame, and TapBackAndSeeItGo is the shared check that the back
 * button removes a dialog.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DialogTests
{
	private static void Begin(int dollars = 0, int crystals = 0)
	{
		Scenes.Begin();
		Scenes.BuildDialogs(dollars, crystals);
	}

	private static DialogBasic.State State(DialogBasic dialog)
	{
		// A reflection lookup by field name; if the field is renamed, GetField returns null and
		// every test that calls State fails.
		return (DialogBasic.State)typeof(DialogBasic).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
	}

	private static tk2dUIItem Back(DialogBasic dialog)
	{
		// Each dialog's back button is the child named m_BackButton.
		return dialog.transform.Find("m_BackButton").GetComponent<tk2dUIItem>();
	}

	// Taps the back button; the dialog is gone a few frames later.
	private static void TapBackAndSeeItGo(DialogBasic dialog)
	{
		Back(dialog).SimulateClick();
		Assert.Equal(DialogBasic.State.Hiding, State(dialog));
		// Hiding starts on the tap itself; three frames later the object is destroyed, and Unity's
		// == null is true for destroyed objects.
		Scenes.Frames(3);
		Assert.True(dialog == null);
		Assert.Empty(Scenes.ShownDialogs());
	}

	[Fact]
	public void ShowAndHideGoThroughTheStatesAndRemoveTheDialog()
	{
		Begin();
		YesNoDialog dialog = Scenes.dialogCamera.CreateDailog<YesNoDialog>();
		Transform panel = dialog.transform.Find("dialog");
		// Records the state before Show, then each frame the state with the panel's x scale; Hide
		// is called on the third pass, right after Showed 1 is recorded.
		List<string> seen = new List<string> { State(dialog).ToString() };
		dialog.Show();
		for (int i = 0; i < 4; i++)
		{
			seen.Add(State(dialog) + " " + panel.localScale.x);
			if (i == 2)
			{
				dialog.Hide();
			}
			Scenes.Frames(1);
		}
		// Show scales the panel 0, 0.5, 1 over two frames, and Hide starts back at 0.5; the loop's
		// last frame reaches Hided and destroys the dialog.
		Assert.Equal("Hided,Showing 0,Showing 0.5,Showed 1,Hiding 0.5", string.Join(",", seen));
		Assert.Equal(DialogBasic.State.Hided, State(dialog));
		Assert.True(dialog == null);
	}

	[Fact]
	public void YesNoShowsItsTextsAndEachButtonHidesAndCallsItsHandler()
	{
		Begin();
		string called = "";
		YesNoDialog dialog = Scenes.dialogCamera.CreateDailog<YesNoDialog>();
		// Each callback appends to called, so the final string shows which handlers ran and in
		// what order.
		dialog.Init("Buy", "Buy the rifle?", () => called += "yes", () => called += "no");
		dialog.Show();
		Scenes.Frames(3);
		Assert.Equal(new[] { "YesNoDialog(Clone): header=Buy | message=Buy the rifle?" }, Scenes.ShownDialogs());
		// OK starts the hide and runs the yes handler.
		dialog.okbutton.SimulateClick();
		Assert.Equal(DialogBasic.State.Hiding, State(dialog));

		YesNoDialog priced = Scenes.dialogCamera.CreateDailog<YesNoDialog>();
		// With resources set, the text goes to messageResources beside a crystals value, and the
		// plain message is hidden.
		priced.resources = true;
		priced.Init("Remove", "Pay crystals?", null, () => called += "no");
		priced.crystalsValue.text = "25";
		priced.Show();
		Scenes.Frames(3);
		Assert.Equal(new[] { "YesNoDialog(Clone): header=Remove | messageResources=Pay crystals? | crystalsValue=25" }, Scenes.ShownDialogs());
		Assert.False(priced.message.gameObject.activeSelf);
		// Cancel appends no; OK has no handler here, so called ends as yesno and both dialogs are
		// gone.
		priced.cancelbutton.SimulateClick();
		priced.okbutton.SimulateClick();
		Scenes.Frames(3);
		Assert.Equal("yesno", called);
		Assert.Empty(Scenes.ShownDialogs());
	}

	[Fact]
	public void FriendsSearchShowsBackWhenShownLiftsOnFocusAndAcceptsAnId()
	{
		Begin();
		// Android input; the back button is off on the first shown frame and on from the second.
		SniperArena.inputType = SniperArena.InputType.Android;
		FriendsSearchDialog dialog = Scenes.dialogCamera.CreateDailog<FriendsSearchDialog>();
		dialog.focusPosition = new Vector3(0f, 200f, 0f);
		dialog.Show();
		Scenes.Frames(1);
		Assert.False(Back(dialog).gameObject.activeSelf);
		Scenes.Frames(1);
		Assert.True(Back(dialog).gameObject.activeSelf);

		Transform panel = dialog.transform.Find("dialog");
		// Focus lifts the panel to focusPosition, and losing focus returns it to zero.
		dialog.UserInput.SetFocus();
		Scenes.Frames(1);
		Assert.Equal(new Vector3(0f, 200f, 0f), panel.localPosition);
		dialog.UserInput.SetFocus(false);
		Scenes.Frames(1);
		Assert.Equal(Vector3.zero, panel.localPosition);

		// Input is capped at ten characters: the twelve typed become 1234567890.
		dialog.UserInput.Text = "123456789012";
		Assert.Equal("1234567890", dialog.UserInput.Text);
		// A passing check clears an earlier error: the text is emptied and the renderer turned
		// off.
		dialog.SetError("USER_ID_ERROR_EMPTY");
		Assert.True(dialog.CheckEnteredNumber());
		Assert.Equal("", dialog.errormesh.text);
		Assert.False(dialog.errormesh.GetComponent<Renderer>().enabled);
		TapBackAndSeeItGo(dialog);
	}

	[Fact]
	public void FriendsSearchRejectsEmptyNonNumberAndTooLongIds()
	{
		Begin();
		FriendsSearchDialog dialog = Scenes.OpenDialog<FriendsSearchDialog>();
		// Each case is an input and its expected error; the ten nines fit the length cap but are
		// still rejected.
		foreach (string[] c in new[] { new[] { "", "Enter a player ID." }, new[] { "12a", "The ID must be a number." }, new[] { "9999999999", "The ID must be a number." } })
		{
			dialog.UserInput.Text = c[0];
			Assert.False(dialog.CheckEnteredNumber());
			Assert.Equal(c[1], dialog.errormesh.text);
			Assert.True(dialog.errormesh.GetComponent<Renderer>().enabled);
		}
	}

	[Fact]
	public void GiftShowsTheLowerLimitsAndSendsWithAnEmptyField()
	{
		// With 500 dollars and 20 crystals the limits shown are 100 dollars and 20 crystals, the
		// lower of allowance and balance for each.
		Begin(500, 20);
		TransferGiftDialog dialog = Scenes.OpenDialog<TransferGiftDialog>();
		Assert.Equal("Dollars: 100", dialog.dollarsText.text);
		Assert.Equal("Crystals: 20", dialog.crystalsText.text);
		dialog.dollarsInput.Text = "100";
		// An empty crystals field passes and is rewritten to 0.
		Assert.True(dialog.CheckEnteredNumber());
		Assert.Equal("0", dialog.crystalsInput.Text);
		Assert.Equal("", dialog.errormesh.text);
		TapBackAndSeeItGo(dialog);
	}

	[Fact]
	public void GiftRejectsNonNumbersAndAmountsAboveAllowanceOrBalance()
	{
		Begin(500, 20);
		TransferGiftDialog dialog = Scenes.OpenDialog<TransferGiftDialog>();
		// Dollars 150 is within the balance but above the allowance; crystals 30 the reverse; -5 is
		// below zero.
		foreach (string[] c in new[] { new[] { "x", "0", "Enter a number." }, new[] { "0", "1.5", "Enter a number." }, new[] { "150", "0", "Not enough to send." }, new[] { "0", "30", "Not enough to send." }, new[] { "-5", "0", "Not enough to send." } })
		{
			// OffError clears the previous case's error, so each expected text comes from its own
			// case.
			dialog.OffError();
			dialog.dollarsInput.Text = c[0];
			dialog.crystalsInput.Text = c[1];
			Assert.False(dialog.CheckEnteredNumber());
			Assert.Equal(c[2], dialog.errormesh.text);
		}
	}

	[Fact]
	public void TerritoryBidAcceptsABidWithinCrystalsAndMinimum()
	{
		Begin(0, 100);
		TerritoryBidDialog dialog = Scenes.OpenDialog<TerritoryBidDialog>();
		// Minimum 10 with 100 crystals: 50 passes and returns 1.
		dialog.crystalsMin = 10;
		dialog.crystalsInput.Text = "50";
		Assert.Equal(1, dialog.CheckEnteredNumber());
		Assert.Equal("", dialog.errormesh.text);
		TapBackAndSeeItGo(dialog);
	}

	[Fact]
	public void TerritoryBidReportsMinimumNonNumberAndShortCrystals()
	{
		Begin(0, 100);
		TerritoryBidDialog dialog = Scenes.OpenDialog<TerritoryBidDialog>();
		dialog.crystalsMin = 10;
		// 500 is over the 100 crystals: the result is -1 with no error text, unlike the 0 results
		// that come with a message.
		dialog.crystalsInput.Text = "500";
		Assert.Equal(-1, dialog.CheckEnteredNumber());
		Assert.Equal("", dialog.errormesh.text);
		// Empty input becomes 0, which is under the minimum of 10.
		dialog.crystalsInput.Text = "";
		Assert.Equal(0, dialog.CheckEnteredNumber());
		Assert.Equal("0", dialog.crystalsInput.Text);
		Assert.Equal("The bid is below the minimum.", dialog.errormesh.text);
		dialog.crystalsInput.Text = "ten";
		Assert.Equal(0, dialog.CheckEnteredNumber());
		Assert.Equal("Enter a number.", dialog.errormesh.text);
	}

	[Fact]
	public void ServerSelectListsTheServersReportsTheChosenOneAndBackHides()
	{
		Begin();
		ServerConnectionData europe = new ServerConnectionData { name = "Europe" };
		ServerConnectionData asia = new ServerConnectionData { name = "Asia" };
		ServerConnectionData chosen = null;
		// Two servers keyed 1 and 2; the callback stores whichever is picked.
		ServerSelectDailog dialog = (ServerSelectDailog)ServerSelectDailog.Instantiate(new Dictionary<int, ServerConnectionData> { { 1, europe }, { 2, asia } }, s => chosen = s);
		Scenes.Frames(3);
		Transform content = dialog.GetComponentInChildren<ServerSelectController>().content;
		Assert.Equal(2, content.childCount);
		content.GetChild(1).GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Same(asia, chosen);

		dialog.backButton.SimulateClick();
		Scenes.Frames(3);
		Assert.True(dialog == null);
	}
}
