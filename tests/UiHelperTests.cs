/*
 * These tests check small UI helpers by placing them in a fresh scene, running frames so their
 * Start and Update run, and reading the resulting transforms, sprites and flags. The alignment
 * family places each object from its parent sprite's width, from the bounds and anchor of an
 * owner, or from an owner's world point converted into the parent's space. The anchor tests move
 * the owners and check that the objects follow. Other tests cover easing a scroll value to its
 * target and sizing a visible area from the camera. The rest cover filling and pruning a rank row,
 * toggling button and reward-pair visuals, camera depth, and building a shop sprite from a
 * downloaded bundle.
 */
using UnityEngine;
using Xunit;

public class UiHelperTests
{
	[Fact]
	public void AlignFamilyPlacesEachObjectFromItsOwnersBounds()
	{
		Scenes.Begin();
		// Full width of the parent sprite (300); y and z kept.
		GUIAlign full = Host.Prefab<GUIAlign>("Full");
		// A sprite scale of 3 gives the 300 width that the full alignment uses.
		full.GetComponentInChildren<tk2dBaseSprite>().scale = new Vector3(3f, 1f, 1f);
		full.transform.localPosition = new Vector3(0f, 7f, 1f);
		// Half width (150) plus the offset (-2, -2) from the start position.
		GUIAlignToParent half = Host.Prefab<GUIAlignToParent>("Half");
		half.GetComponentInChildren<tk2dBaseSprite>().scale = new Vector3(3f, 1f, 1f);
		half.transform.localPosition = new Vector3(5f, 7f, 1f);
		// The owner's top-left corner, keeping the start offset to it.
		GameObject owner = Scenes.Owner(10f, 20f);
		GUIAlignWithAnchor anchor = Host.Prefab<GUIAlignWithAnchor>("Anchor", false, a => { a.owner = owner; a.ownerAnchor = new Vector2(0f, 1f); });
		anchor.transform.localPosition = new Vector3(4f, 6f, 3f);
		// Owner position minus extents, plus the anchor share of the size (bottom-right), minus localPosition.
		GUIAlignWithAnchor2 anchor2 = Host.Prefab<GUIAlignWithAnchor2>("Anchor2", false, a =>
		{
			a.owner = Scenes.Owner(10f, 20f, 1f, 0.5f);
			a.ownerAnchor = new Vector2(1f, 0f);
			a.localPosition = new Vector3(5f, 5f, 2f);
		});
		// The owner's world point in the parent's space (parent at x 100, scale 2); no renderer, no bounds.
		GameObject parent = new GameObject("Parent");
		parent.transform.localPosition = new Vector3(100f, 0f, 0f);
		parent.transform.localScale = new Vector3(2f, 2f, 1f);
		GameObject worldOwner = new GameObject("WorldOwner");
		worldOwner.transform.position = new Vector3(140f, 60f, 0f);
		GUIAlignWithAnchor3 anchor3 = Host.Prefab<GUIAlignWithAnchor3>("Anchor3", false, a => { a.owner = worldOwner; a.localPosition = new Vector3(1f, 1f, 0f); });
		anchor3.transform.parent = parent.transform;
		Scenes.Frames(1);

		Assert.Equal(new Vector3(300f, 7f, 1f), full.transform.localPosition);
		// Half alignment gives 150 − 2 = 148 for x and 7 − 2 = 5 for y.
		Assert.Equal(new Vector3(148f, 5f, 1f), half.transform.localPosition);
		// On the first frame the anchored object keeps its start position, which fixes its offset
		// from the owner's top-left corner.
		Assert.Equal(new Vector3(4f, 6f, 3f), anchor.transform.localPosition);
		Assert.Equal(new Vector3(55f, -10f, 2f), anchor2.transform.localPosition);
		// The owner's x becomes (140 − 100) / 2 = 20 and its y becomes 60 / 2 = 30; subtracting
		// the localPosition (1, 1) gives (19, 29).
		Assert.Equal(new Vector3(19f, 29f, 0f), anchor3.transform.localPosition);

		owner.transform.localPosition = new Vector3(40f, 20f, 0f);
		worldOwner.transform.position = new Vector3(160f, 60f, 0f);
		Scenes.Frames(1);
		// Moving the owner 30 along x moves the anchored object from 4 to 34, while anchor3 gets
		// (160 − 100) / 2 − 1 = 29.
		Assert.Equal(new Vector3(34f, 6f, 3f), anchor.transform.localPosition);
		Assert.Equal(new Vector3(29f, 29f, 0f), anchor3.transform.localPosition);
	}

	[Fact]
	public void ScrollEasesToItsTargetAndVisibleAreaFollowsTheScreen()
	{
		Scenes.Begin();
		ScrollAnimation anim = Host.Prefab<ScrollAnimation>("Scroll", false, s => s.gameObject.AddComponent<tk2dUIScrollableArea>());
		tk2dUIScrollableArea area = anim.GetComponent<tk2dUIScrollableArea>();
		anim.target = 1f;
		anim.scrolling = true;
		float last = 0f;
		int frames = 0;
		// Each frame the value has to rise and must never land between 0.99 and 1, so near the
		// target it snaps straight to 1; the 100-frame cap bounds the loop.
		while (anim.scrolling && frames < 100)
		{
			Scenes.Frames(1);
			frames++;
			Assert.True(area.Value > last);
			Assert.True(area.Value == 1f || area.Value < 0.99f);
			last = area.Value;
		}
		Assert.Equal(1f, area.Value);
		Assert.InRange(frames, 5, 30);

		// A value 0.005 from the target snaps to it in one frame and stops scrolling.
		area.Value = 0.495f;
		anim.target = 0.5f;
		anim.scrolling = true;
		Scenes.Frames(1);
		Assert.Equal(0.5f, area.Value);
		Assert.False(anim.scrolling);

		// This camera's target resolution gives a visible length of 1280.
		Host.Prefab<tk2dCamera>("tk2dCamera", false, c => c.TargetResolution = new Vector2(1280f, 720f));
		ScrollVisibleArea visible = Host.Prefab<ScrollVisibleArea>("Visible");
		Scenes.Frames(3);
		tk2dUIScrollableArea scroll = visible.GetComponent<tk2dUIScrollableArea>();
		Assert.Equal(1280f, scroll.VisibleAreaLength);
		Assert.Equal(new Vector3(-345f, 0f, 0f), scroll.contentContainer.transform.localPosition);
	}

	[Fact]
	public void RankRowNamesTheRankSetsItsIconsAndDropsTheSeparator()
	{
		Scenes.Begin();
		RankItemRow row = Scenes.RankRow(3);
		RankItemRow small = Scenes.RankRow(2);
		new GameObject("Separator").transform.parent = row.transform;
		// An empty name makes the label show a name taken from the rank number.
		row.SetRankName(4, "");
		// A null entry leaves that icon's sprite name empty and its renderer disabled.
		row.SetRankIcons(new string[] { "rank_a", null, "rank_c" });
		small.SetRankIcons(new string[] { "rank_a", "rank_b" });
		row.RemoveSeparator();
		small.RemoveSeparator();
		// The separator is destroyed at the end of the frame, so one frame has to run before the
		// check.
		Scenes.Frames(1);

		Assert.Equal("Sergeant", row.rankNameLabel.text);
		Assert.Equal("rank_a,,rank_c", string.Join(",", System.Array.ConvertAll(row.rankIcons, i => i.CurrentSpriteName)));
		Assert.Equal("True,False,True", string.Join(",", System.Array.ConvertAll(row.rankIcons, i => i.GetComponent<Renderer>().enabled)));
		Assert.All(small.rankIcons, i => Assert.False(i.GetComponent<Renderer>().enabled));
		// Unity's == operator treats a destroyed object as null, and Find no longer returns the
		// separator.
		Assert.True(row.transform.Find("Separator") == null);
	}

	[Fact]
	public void GrayButtonPairsAndCameraDepthShowTheirState()
	{
		Scenes.Begin();
		GrayButton button = Host.Prefab<GrayButton>("Button");
		// The grayed property swaps the button sprite each time it is set.
		button.grayed = true;
		Assert.Equal("btn_unactive", button.sprite.CurrentSpriteName);
		button.grayed = false;
		Assert.Equal("BtnOrange", button.sprite.CurrentSpriteName);

		ProgressPair[] pairs = { Host.Prefab<ProgressPair>("Pair0"), Host.Prefab<ProgressPair>("Pair1"), Host.Prefab<ProgressPair>("Pair2") };
		pairs[0].gameObject.SetActive(false);
		pairs[0].otherRewardPairs = new GameObject[] { pairs[1].gameObject, pairs[2].gameObject };
		// Show activates its own pair, even when inactive, and deactivates each of the other
		// reward pairs.
		pairs[0].Show();
		Assert.Equal("True,False,False", string.Join(",", System.Array.ConvertAll(pairs, p => p.gameObject.activeSelf)));

		EnableCameraDepthInForward depth = Host.Prefab<EnableCameraDepthInForward>("Camera");
		Scenes.Frames(1);
		Assert.Equal(DepthTextureMode.Depth, depth.GetComponent<Camera>().depthTextureMode);
	}

	[Fact]
	public void ShopImageBuildsTheSpriteFromItsBundleAndUnloadsIt()
	{
		Scenes.Begin();
		// Only the rifle bundle is registered, so the second image's download finds nothing.
		ContentServer.Register("shop/rifle", new Texture2D(64, 32) { name = "rifle" });
		ShopImage image = Image("rifle");
		ShopImage missing = Image("none");
		Scenes.Frames(3);

		tk2dBaseSprite sprite = image.GetComponent<tk2dBaseSprite>();
		Assert.Equal("rifle", sprite.CurrentSpriteName);
		Assert.Equal(new Vector3(64f, 32f, 0f), sprite.GetComponent<Renderer>().bounds.size);
		// A missing bundle leaves the sprite name different from the asset's and logs no
		// exception.
		Assert.NotEqual("none", missing.GetComponent<tk2dBaseSprite>().CurrentSpriteName);
		Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Exception"));

		// Unloaded: the same image again downloads the bundle again.
		Image("rifle");
		Scenes.Frames(3);
		// The bundle is unloaded after use, so asking for the same image again downloads it again.
		Assert.Equal(new[] { "shop/rifle", "shop/none", "shop/rifle" }, ContentServer.Requests.ConvertAll(r => r.bundle));
	}

	/// <summary>
	/// Adds tk2dSpriteFromTexture before the prefab starts, so that the loaded texture can become
	/// the object's sprite.
	/// </summary>
	private static ShopImage Image(string asset)
	{
		return Host.Prefab<ShopImage>("ShopImage", false, s =>
		{
			s.asset = asset;
			s.gameObject.AddComponent<tk2dSpriteFromTexture>();
		});
	}
}
