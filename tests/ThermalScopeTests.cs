/*
 * These tests run the thermal scope device through power-on, on and power-off. The hide button or
 * the Space key starts it. While on, it spends battery, scans enemies and reports the time used to
 * the server. Turning it off restores the skybox, lighting, scene objects and enemy materials.
 * Scope() builds the scene with the helmet's battery plus the weapon's IR bonus. Frames of a
 * quarter second let the battery and state timers land on exact frames, and Reports() collects the
 * seconds sent with each SendIRWorkTime request.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class ThermalScopeTests
{
	// The game scene with a helmet of the given battery (the weapon adds its IR bonus); frames are
	// a quarter second so the time spent adds up exactly.
	private static GameSpecialDevice Scope(float battery, float irBonus = 5f)
	{
		Scenes.Begin();
		Scenes.GameData();
		// Both values have to be set before BuildGame, which reads them.
		Helmets.GetActiveHelmet().attributes.battery = battery;
		Weapons.GetActiveWeapon().ir_bonus = irBonus;
		GameSpecialDevice device = Scenes.BuildGame();
		Scenes.Frames(1);
		return device;
	}

	private static void Frames(int count)
	{
		// At 0.25 seconds per frame, four frames make one second.
		Scenes.Frames(count, 0.25f);
	}

	private static Material Part(GameEnemy enemy, string name)
	{
		// The shared material is read because the scan swaps material assets and the tests check
		// them by name.
		return enemy.transform.Find(name).GetComponent<Renderer>().sharedMaterial;
	}

	private static List<int> Reports()
	{
		return Scenes.server.Requests.FindAll(r => r.Command == "SendIRWorkTime").ConvertAll(r => r.Params.GetInt("seconds"));
	}

	[Fact]
	public void ScopeTurnsOnSpendsBatteryReportsAndOffRestoresEverything()
	{
		GameSpecialDevice device = Scope(20f);
		Material skybox = RenderSettings.skybox;
		Color normal = RenderSettings.ambientLight;
		Behaviour flare = (Behaviour)device.GetComponent<GameScopeControl>().mainCamera.GetComponent("FlareLayer");
		GameEnemy enemy = device.spawnPoints.GetEnemies()[0];
		// With a negative hide chance this enemy is shown as detected after the scan.
		enemy.hideChance = -1f;
		// The counter shows the battery of 20 plus the bonus of 5.
		Assert.Equal("25", device.counterMesh.text);

		device.actionButtons.hideButton.SimulateClick();
		Assert.Equal(GameSpecialDevice.States.poweron, device.state);
		Frames(4);
		Assert.Null(RenderSettings.skybox);
		Assert.Equal(device.specialColor, RenderSettings.ambientLight);
		Assert.False(device.clouds.enabled || device.mountains.enabled || device.gunLights.activeSelf || flare.enabled);
		Assert.True(device.noiseEffect.gameObject.activeSelf && !device.GetComponent<LightmapsBehaviour>().lightmapsEnabled);
		Assert.Equal(new[] { "vision_activate", "vision_scan" }, Sounds.game.played);
		Assert.Equal(GameSpecialDevice.States.poweron, device.state);
		// Power-on lasts eight frames in all, two seconds, before the state becomes on.
		Frames(4);
		Assert.Equal(GameSpecialDevice.States.on, device.state);
		Frames(12);
		// Twelve frames while on spend 3 seconds, taking the counter from 25 to 22.
		Assert.Equal("22", device.counterMesh.text);
		// The mask is set before the frame's time is spent, so it trails by one frame.
		Assert.Equal(2.75f / 25f, device.actionButtons.hideButton.GetComponent<SpecialButton>().mask.localScale.y, 4);
		Assert.Equal(new[] { "DetectedHead", "DetectedBody", "DetectedHead" }, new[] { Part(enemy, "Head").name, Part(enemy, "Body").name, Part(enemy, "Rifle").name });
		Assert.NotNull(Scenes.server.WaitForRequest("SendIRWorkTime"));
		// The first report sends 1 second.
		Assert.Equal(new[] { 1 }, Reports());

		device.actionButtons.hideButton.SimulateClick();
		Assert.Empty(Sounds.game.playing);
		Frames(4);
		Assert.Same(skybox, RenderSettings.skybox);
		Assert.Equal(normal, RenderSettings.ambientLight);
		Assert.True(device.clouds.enabled && device.mountains.enabled && device.gunLights.activeSelf && flare.enabled);
		Assert.False(device.noiseEffect.gameObject.activeSelf || !device.GetComponent<LightmapsBehaviour>().lightmapsEnabled);
		GameObject stand = EnemyCharacter.enemy.standPrefab;
		// Turning off puts back the enemy's materials from the stand prefab.
		Assert.Same(Part(stand.GetComponent<GameEnemy>(), "Head"), Part(enemy, "Head"));
		Assert.Same(Part(stand.GetComponent<GameEnemy>(), "Rifle"), Part(enemy, "Rifle"));
		Assert.Equal(GameSpecialDevice.States.poweroff, device.state);
		Frames(4);
		Assert.Equal(GameSpecialDevice.States.off, device.state);
		// No battery is spent while powering off.
		Assert.Equal("22", device.counterMesh.text);
	}

	[Fact]
	public void UsedTimeIsReportedRoundedUpAtMostEveryThreeSeconds()
	{
		GameSpecialDevice device = Scope(20f);
		device.actionButtons.hideButton.SimulateClick();
		Frames(8 + 9);
		Assert.NotNull(Scenes.server.WaitForRequest("SendIRWorkTime"));
		// The three-second gap between reports is measured in real time, not in frame time, so the
		// test sleeps.
		Thread.Sleep(3000);
		Frames(1);
		// The request is awaited for up to 20 frames, and the second report comes out rounded up
		// to 3 seconds.
		Scenes.FramesUntil(() => Reports().Count > 1, 20);
		Assert.Equal(new[] { 1, 3 }, Reports());
	}

	[Fact]
	public void EachScanRollsOncePerEnemyAndTheLocationBoosterShowsAll()
	{
		GameSpecialDevice device = Scope(20f);
		List<GameEnemy> enemies = device.spawnPoints.GetEnemies();
		// A hide chance of 100 always hides this enemy, while 50 is random, so the checks below
		// only require that its three parts agree.
		enemies[0].hideChance = 100f;
		enemies[1].hideChance = 50f;
		enemies[1].team = 0;
		device.actionButtons.hideButton.SimulateClick();
		Frames(19);
		Assert.Equal(new[] { "Hided", "Hided", "Hided" }, new[] { Part(enemies[0], "Head").name, Part(enemies[0], "Body").name, Part(enemies[0], "Rifle").name });
		bool seen = Part(enemies[1], "Head").name == "DetectedHead";
		Assert.Equal(seen ? "DetectedBody" : "Hided", Part(enemies[1], "Body").name);
		Assert.Equal(seen ? "DetectedHead" : "Hided", Part(enemies[1], "Rifle").name);
		// The third enemy keeps its original materials.
		Assert.Equal("Head", Part(enemies[2], "Head").name);

		// The location booster shows even the enemy that always hides.
		SAUser.active_boosters.Add(SniperArena.BoosterTypes.location);
		Frames(10);
		Assert.Equal(new[] { "DetectedHead", "DetectedBody", "DetectedHead" }, new[] { Part(enemies[0], "Head").name, Part(enemies[0], "Body").name, Part(enemies[0], "Rifle").name });
		Assert.Equal("Head", Part(enemies[2], "Head").name);
	}

	[Fact]
	public void RunningOutOfBatteryWarnsOnceAndTurnsTheScopeOff()
	{
		// A battery of 1 plus the bonus of 5 makes 6 seconds, which is 24 quarter-second frames.
		GameSpecialDevice device = Scope(1f);
		Input.keys.Add(KeyCode.Space);
		Frames(1);
		Input.keys.Clear();
		Assert.Equal(GameSpecialDevice.States.poweron, device.state);
		Frames(8);
		Assert.Equal(GameSpecialDevice.States.on, device.state);
		Frames(23);
		Assert.Equal(GameSpecialDevice.States.on, device.state);
		// The battery-out warning has played exactly once before the scope powers off.
		Assert.Equal(new[] { "vision_finish" }, Sounds.game.played.FindAll(s => s == "vision_finish"));
		Frames(1);
		Assert.Equal(GameSpecialDevice.States.poweroff, device.state);
		// The empty battery starts power-off, stops all sounds and shows 0.
		Assert.Equal("0", device.counterMesh.text);
		Assert.Empty(Sounds.game.playing);
		Frames(8);
		Assert.Equal(GameSpecialDevice.States.off, device.state);
		Assert.NotNull(RenderSettings.skybox);
	}

	[Fact]
	public void NoBatteryHidesTheButtonAndTheScopeStaysOff()
	{
		// With no battery and no bonus, the button is hidden and Space never turns the scope on.
		GameSpecialDevice device = Scope(0f, 0f);
		Assert.False(device.actionButtons.hideButton.gameObject.activeSelf);
		Assert.Equal("0", device.counterMesh.text);
		Input.keys.Add(KeyCode.Space);
		Frames(12);
		Assert.Equal(GameSpecialDevice.States.off, device.state);
		Assert.NotNull(RenderSettings.skybox);
	}
}
