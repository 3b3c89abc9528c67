/*
 * These tests start the menu scene's start-up components against a PlayerPrefs file that belongs
 * to each test, so whatever one Start saves is read back by the next Start in the same test. The
 * constructor points PLAYERPREFS_FILE at a temp file and sets the platform and the default player
 * name. Dispose clears the variable and deletes the file. Start<T> begins a scene with a dialog
 * camera, instantiates T and runs three frames. The tests check when the notes and agreement
 * dialogs appear, and how a navigate request builds a menu page and opens it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The menu scene's start-up objects, with PlayerPrefs kept in a file of the test's own.
public class StartupTests : IDisposable
{
	/// <summary>
	/// This is the expected text of both the notes dialog and the built info page.
	/// </summary>
	private const string Notes = "New squad tournament.\nMercenary contracts can be prolonged.\nFixes and improvements.";

	/// <summary>
	/// xUnit creates a new instance for each test, so every test gets its own empty prefs file.
	/// </summary>
	private readonly string prefsFile = Path.GetTempFileName();

	public StartupTests()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		NativePlugin.platform = "android";
		SAUser.PLAYER_NAME = "PLAYER";
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
		File.Delete(prefsFile);
	}

	// One start of the app: PlayerPrefs read back from the file, the dialog camera and T.
	private static T Start<T>() where T : Component
	{
		Scenes.Begin();
		Scenes.BuildDialogCamera();
		T started = Host.Prefab<T>();
		// Three frames let the components start and open any dialog before the caller inspects the
		// scene.
		Scenes.Frames(3);
		return started;
	}

	[Fact]
	public void UpdateShowsTheNotesOnceAndTheNextStartShowsNone()
	{
		// A first start with no saved version shows nothing and saves the current version.
		Start<WhatsNew>();
		Assert.Empty(Scenes.ShownDialogs());
		Assert.Equal("0.7.4.89", PlayerPrefs.GetString(PlayerPrefsKeys.LAST_VERSION));

		// The run before was of an older version.
		PlayerPrefs.SetString(PlayerPrefsKeys.LAST_VERSION, "0.7.3.88");
		PlayerPrefs.Save();
		Start<WhatsNew>();
		// The notes appear exactly once and the version is saved again, so the third start shows
		// no dialog.
		Assert.Single(Scenes.ShownDialogs());
		InfoMenu info = Scenes.dialogCamera.centerPosition.GetComponentInChildren<InfoMenu>();
		Assert.Equal("WhatsNewDialog(Clone)", info.transform.parent.name);
		Assert.Equal(Notes, info.text.text);

		Start<WhatsNew>();
		Assert.Empty(Scenes.ShownDialogs());
	}

	[Fact]
	public void AgreementOpensForTheDefaultNameUntilItsOkIsTapped()
	{
		// A name other than the default skips the agreement.
		SAUser.PLAYER_NAME = "Bob";
		Start<GameAgreement>();
		Assert.Empty(Scenes.ShownDialogs());

		SAUser.PLAYER_NAME = "PLAYER";
		Start<GameAgreement>();
		Assert.Equal(new[] { "AgreementDialog(Clone): " }, Scenes.ShownDialogs());
		MessageGirl02Dialog agreement = Scenes.dialogCamera.centerPosition.GetComponentInChildren<MessageGirl02Dialog>();
		Assert.Equal(DialogBasic.priorityAgreementDialog, agreement.priority);
		// The dialog's z position is the negative of its priority.
		Assert.Equal(-DialogBasic.priorityAgreementDialog, agreement.transform.localPosition.z);

		// The agreement button swaps the dialog for the info panel; close swaps back.
		WhatsNewController controller = agreement.GetComponentInChildren<WhatsNewController>();
		Assert.False(controller.dialogInfo.activeSelf);
		controller.agreementButton.SimulateClick();
		Assert.False(controller.dialog.activeSelf);
		Assert.True(controller.dialogInfo.activeSelf);
		controller.closeButton.SimulateClick();
		Assert.True(controller.dialog.activeSelf);
		Assert.False(controller.dialogInfo.activeSelf);

		// OK accepts the agreement: the next start shows none.
		agreement.okButton.SimulateClick();
		Start<GameAgreement>();
		Assert.Empty(Scenes.ShownDialogs());
	}

	[Fact]
	public void NavigateRequestBuildsItsPageAndOpensItOnceOnClick()
	{
		Scenes.Begin();
		MenuElements page = Host.Prefab<MenuElements>("WhatsNewMenu", true);
		Host.Prefab<InfoMenu>("InfoMenu", true).transform.parent = page.transform;
		Action<WhatsNewMenuNavigateRequest> setup = delegate(WhatsNewMenuNavigateRequest r)
		{
			r.menu = page.gameObject;
			r.headerIndex = "MERC_CONTRACT_INFO_TITLE_1";
			r.gameObject.AddComponent<tk2dUIItem>();
		};

		// With no navigator in the scene Start throws before the page is built.
		Host.Prefab<WhatsNewMenuNavigateRequest>("WhatsNewButton", false, setup);
		Scenes.Frames(2);
		// Start logs the missing navigator as an error, and no InfoMenu gets built.
		Assert.Contains(Debug.messages, (string m) => m.Contains("MenuNavigator null"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<InfoMenu>());

		Scenes.Begin();
		// The click sound is registered so that each played click can be counted.
		Sounds.gameMenu.sounds.Add(new AudioClip { name = "click_button" });
		Sounds.gameMenu.played.Clear();
		MenuNavigator navigator = Host.Prefab<MenuNavigator>("MenuNavigator");
		WhatsNewMenuNavigateRequest request = Host.Prefab<WhatsNewMenuNavigateRequest>("WhatsNewButton", false, setup);
		Scenes.Frames(2);
		MenuElements built = navigator.GetComponentInChildren<MenuElements>();
		InfoMenu info = built.transform.Find("InfoMenu").GetComponent<InfoMenu>();
		// The built page takes its background from the request, and the header index resolves to
		// the header text; the info panel stays hidden until a click.
		Assert.Equal(request.background, built.background);
		Assert.Equal("Contract", info.header.text);
		Assert.Equal(Notes, info.text.text);
		Assert.False(info.gameObject.activeSelf);

		request.GetComponent<tk2dUIItem>().SimulateClick();
		request.GetComponent<tk2dUIItem>().SimulateClick();
		// Two clicks play the sound twice but add only one history entry.
		Assert.Equal(built, navigator.GetCurrentMenu());
		Assert.Single(navigator.history);
		Assert.True(info.gameObject.activeSelf);
		Assert.Equal(new[] { "click_button", "click_button" }, Sounds.gameMenu.played);
	}
}
