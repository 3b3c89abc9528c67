/*
 * Exercises the player profile pages: statistics, the shame-cup purchase, squad history and the
 * squad navigation button. Setup starts a fresh scene showing the profile of the given player id.
 * Scenes helpers then deliver the server's profile answer, with the goose, champions-cup and shot
 * counts Stats passes in, and the tests read the filled texts, sprites and positions. Some
 * expectations depend on whether the profile is the player's own and on SAUser.goose, so tests set
 * those before answering.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	private static void Setup(int player)
	{
		Scenes.Begin();
		Scenes.BuildProfile(player);
	}

	/// <summary>
	/// ProfileStats answers the pending profile request with these counts; a false result fails the
	/// test at once.
	/// </summary>
	private static void Stats(int goose, int champions, int shots)
	{
		Assert.True(Scenes.ProfileStats(goose, champions, shots));
	}

	[Fact]
	public void StatisticsPageShowsTheProfile()
	{
		Setup(8);
		ProfileStatisticMenu page = Scenes.ProfileStatistics();
		Stats(2, 3, 30);
		// The expected string joins every text field of the page as name=value in hierarchy order,
		// so one comparison checks the whole page.
		Assert.Equal("battles=120 | wins=70 | kills=7 / 3 | shots=30 / 12 | accuracy=40% / 23% | achievements=Achievements: 5/7 | current_place=15"
			+ " | best_place=4 | world_cup=2 | squad_cup=1/6 | champions_cup=^CFFB400FF3/3 | profile_views=99 | merc_cup_value=8 | shame_cup_value=2",
			Scenes.Texts(page.gameObject));
		Assert.True(page.shame_cup.gameObject.activeSelf);
		// Screen 960 wide: usable width 864, columns at -432 and 0, cup labels 100 further right.
		Assert.Equal(-432f, page.battlesText.transform.localPosition.x, 3);
		Assert.Equal(0f, page.best_placeText.transform.localPosition.x, 3);
		Assert.Equal(100f, page.shame_cup.transform.localPosition.x, 3);

		// Each cup button opens its own trophy message; both stay open, in click order.
		page.world_cup_btn.SimulateClick();
		page.shame_cup_btn.SimulateClick();
		Scenes.Frames(3);
		Assert.Equal(new[] { "MessageGirl02Dialog(Clone): header=Trophy | message=World cup: won in the week rating.",
			"MessageGirl02Dialog(Clone): header=Trophy | message=Shame cup: battles left early." }, Scenes.ShownDialogs());
	}

	[Fact]
	public void NoShotsGiveZeroAccuracyAndTheMedalFollowsCupsAndGoose()
	{
		Setup(5);
		SAUser.goose = 1;
		ProfileStatisticMenu page = Scenes.ProfileStatistics();
		Stats(1, 2, 0);
		// With zero shots both accuracy values show 0%.
		Assert.Equal("0% / 0%", page.accuracy.text);
		// The own goosed profile: grey champions counter and the disabled medal.
		Assert.Equal("^CFFB400FF3/^C818181FF2", page.champions_cup.text);
		Assert.True(page.MedalOfEpicDisabled.enabled);
		Assert.False(page.MedalOfEpic.enabled);

		// On another player's profile the medal is lit: five champions cups give the crest sprite
		// and four the plain medal.
		ProfileMenuElement.player = 8;
		Stats(1, 5, 0);
		Assert.Equal("medal_Crest", page.MedalOfEpic.GetComponent<tk2dSprite>().CurrentSpriteName);
		Assert.True(page.MedalOfEpic.enabled);
		Assert.False(page.MedalOfEpicDisabled.enabled);
		Stats(1, 4, 0);
		Assert.Equal("medal_of_epic", page.MedalOfEpic.GetComponent<tk2dSprite>().CurrentSpriteName);
	}

	[Fact]
	public void PayingForTheShameCupRemovesTheGoose()
	{
		Setup(5);
		// Three geese at 50 each price the removal at 150, more than the 100 crystals held.
		SAUser.goose = 3;
		ServerData.GOOSE_REMOVE_COST = 50;
		Money.Cry = 100;
		ProfileStatisticMenu page = Scenes.ProfileStatistics();
		Stats(3, 0, 30);
		page.shame_cup_btn.SimulateClick();
		Scenes.Frames(3);
		YesNoDialog dialog = Object.FindObjectOfType<YesNoDialog>();
		Assert.Equal("Label=WAIT | header=Shame cup | messageResources=Pay to remove the shame cup? | crystalsValue=150", Scenes.Texts(dialog.gameObject));
		dialog.okbutton.SimulateClick();
		Scenes.Frames(5);
		// Short of crystals, the confirmation leads to the shop prompt and no UnGoose request is
		// sent.
		Assert.Equal(new[] { "MessageGirl02Dialog(Clone): header=Not enough money | message=You need more crystals." }, Scenes.ShownDialogs());
		Assert.Null(Scenes.server.WaitForRequest("UnGoose", 300));

		// With 200 crystals the purchase goes through: 150 is spent, leaving 50, both goose counts
		// drop to zero, the cup hides and the profile is fetched again.
		Money.Cry = 200;
		Scenes.server.ClearRequests();
		page.shame_cup_btn.SimulateClick();
		Scenes.Frames(3);
		Object.FindObjectOfType<YesNoDialog>().okbutton.SimulateClick();
		Assert.NotNull(Scenes.server.WaitForRequest("UnGoose"));
		Assert.Equal(50, Money.Cry);
		Assert.Equal(0, SAUser.goose);
		Assert.Equal(0, PlayerProfile.goose);
		Assert.False(page.shame_cup.gameObject.activeSelf);
		Assert.Equal(5, Scenes.server.WaitForRequest("GetPlayerProfile").Params.GetInt("user_id"));
	}

	[Fact]
	public void SquadsPageListsTheHistoryWithDatesInTheLanguage()
	{
		Setup(8);
		// The language setting picks German month names for the date ranges.
		PlayerPrefs.SetString("language_str", "de");
		Assert.True(Scenes.ProfileSquadHistory());
		ProfileSocialsSquadsMenu squads = Scenes.ProfileSquads();
		// The history list shows its loading state with no rows for two frames and fills on the
		// third.
		Scenes.Frames(2);
		Assert.True(squads.loadinggo.activeSelf);
		Assert.Equal(0, squads.scroll.contentContainer.transform.childCount);
		Scenes.Frames(1);
		Assert.False(squads.loadinggo.activeSelf);
		// A squad with no end date shows an open-ended range.
		Assert.Equal("squadName=S1614945600 | squadDate=05 MÄRZ 2021 - 20 NOV. 2022 | squadName=S1672574400 | squadDate=01 JAN. 2023 - ...        ",
			Scenes.Texts(squads.scroll.contentContainer));
		// The second row sits 113.4 below the first, one row height; 396.9 below is 113.4 * 3.5.
		Assert.Equal(-113.4f, squads.scroll.contentContainer.transform.GetChild(1).localPosition.y, 3);
		// The rows' span and 2.5 rows more.
		Assert.Equal(396.9f, squads.scroll.ContentLength, 3);

		// Reopening clears the old rows first.
		squads.gameObject.SetActive(false);
		squads.gameObject.SetActive(true);
		Scenes.Frames(3);
		Assert.Equal(2, squads.scroll.contentContainer.transform.childCount);
	}

	[Fact]
	public void SquadButtonOpensTheSquadPageOrGoesBackToIt()
	{
		Setup(8);
		// The profile answer names squad 12, which the button passes on to the squad page.
		Assert.True(Scenes.ProfileAnswer(SFSObject.NewInstance(), "squad_id", 12));
		MenuNavigator nav = Object.FindObjectOfType<MenuNavigator>();
		MenuElements profile = Host.Prefab<MenuElements>("ProfileMenu");
		MenuElements squad = Host.Prefab<MenuElements>("SquadMenu");
		tk2dUIItem button = Host.Prefab<tk2dUIItem>("SquadButton");
		// The navigate behaviour is added at runtime and given one frame to start before any
		// click.
		button.gameObject.AddComponent<ProfileSquadNavigate>();
		Scenes.Frames(1);
		// From the profile page the button opens the squad page and adds it to the history.
		nav.SetNextmenu(profile);
		button.SimulateClick();
		Assert.Equal(12, MenuSquad.squadID);
		Assert.Equal(new[] { profile, squad }, nav.history);

		// A member's profile opened from the squad page: the button goes back to it.
		nav.SetNextmenu(profile);
		button.SimulateClick();
		// Instead of adding a page, the navigator steps back to the squad page at index 1 and
		// keeps the history.
		Assert.Equal(1, nav.pose);
		Assert.Equal(new[] { profile, squad, profile }, nav.history);
	}
}
