/*
 * Drives the scene builders and the engine frame by frame and checks what the game scripts leave
 * behind: the quality menu, splash timing, level start, the car's states, each mission's counter,
 * the countdown, winning, pausing, ads, loading and the level cap. Each test begins with
 * Engine.Reset, so saved prefs, loads, time scale and tilt start fresh, and the shared static
 * state is why tests run one at a time. Run advances in Program.Step frames, optionally steering
 * with Program.Drive first, and timed asserts bracket the expected moment between two frame
 * counts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Mission = GameManager.MissionType;
using Env = GameManager.EnviormentType;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Takes frames of Program.Step until the given host seconds have passed: Run(Program.Step) is
	/// one frame, Run(1) about thirty. Each frame's game time is scaled by Time.timeScale.
	/// </summary>
	static void Run(float seconds, GameManager drive = null)
	{
		for (float t = 0; t < seconds; t += Program.Step)
		{
			if (drive != null)
				Program.Drive(drive);
			Engine.Frame(Program.Step);
		}
	}

	/// <summary>A new run in the level scene, past its first frame; adjust changes the run's settings.</summary>
	static GameManager StartLevel(Mission mission, Env environment = Env.Snow, int level = 3, System.Action adjust = null)
	{
		Engine.Reset();
		Program.SetLevel(mission, environment, level);
		// adjust runs after Reset and SetLevel but before the scene is built, so its prefs and
		// LevelInfo values are in place for the level's first frame.
		adjust?.Invoke();
		GameManager gm = Scenes.Level();
		Engine.Frame(Program.Step);
		return gm;
	}

	/// <summary>
	/// The car prefab is outside Engine.objects, so this finds the spawned copy.
	/// </summary>
	static SUVStatePattern Car() { return Object.FindObjectOfType<SUVStatePattern>(); }

	static string Markers(qualitysetting q)
	{
		// One digit per marker, in the order low, medium, high, with 1 for a shown marker: medium
		// alone reads 010.
		return string.Concat(new[] { q.lowimage, q.mediumimage, q.highimage }.Select(g => g.activeSelf ? "1" : "0"));
	}

	[Fact]
	public void QualityPanelSavesAppliesAndMarksTheChoice()
	{
		Engine.Reset();
		qualitysetting q = Scenes.Menu();
		Engine.Frame(Program.Step);
		Assert.True(q.settingpannel.activeSelf);
		// With no saved choice, the first start opens the panel, marks low and sets quality level
		// 2.
		Assert.Equal("100", Markers(q));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		q.settingcross();
		Assert.False(q.settingpannel.activeSelf);
		q.settingButton();
		Assert.True(q.settingpannel.activeSelf);

		q.QualityMedium();
		// Each choice saves an index under quality and applies a level: low saves 0 and applies 2,
		// medium 1 and 3, high 2 and 6; only low turned hdr off.
		Assert.Equal(new[] { 1, 3 }, new[] { PlayerPrefs.GetInt("quality"), QualitySettings.GetQualityLevel() });
		Assert.Equal("010", Markers(q));
		Assert.True(Camera.main.hdr);
		q.QualityLow();
		Assert.Equal(new[] { 0, 2 }, new[] { PlayerPrefs.GetInt("quality"), QualitySettings.GetQualityLevel() });
		Assert.Equal("100", Markers(q));
		Assert.False(Camera.main.hdr);
		q.QualityHigh();
		Assert.Equal(new[] { 2, 6 }, new[] { PlayerPrefs.GetInt("quality"), QualitySettings.GetQualityLevel() });

		// The next start applies the saved choice and leaves the panel closed.
		QualitySettings.SetQualityLevel(0);
		q = Scenes.Menu();
		Engine.Frame(Program.Step);
		Assert.False(q.settingpannel.activeSelf);
		Assert.Equal("001", Markers(q));
		Assert.Equal(6, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void SplashLoadsTheMenuAfterThreeSeconds()
	{
		Engine.Reset();
		Scenes.Splash();
		// Nothing has loaded at 2.9 s and scene 1 has loaded by 3.1 s, bracketing the three-second
		// mark.
		Run(2.9f);
		Assert.Empty(SceneManager.loaded);
		Run(0.2f);
		Assert.Equal(new[] { 1 }, SceneManager.loaded);
	}

	/// <summary>
	/// Expected fog colour, fog density and light colour for each environment, as #RRGGBBAA strings
	/// for ColorUtility.
	/// </summary>
	[Theory]
	[InlineData(Env.Snow, "#DCECF7FF", 0.005f, "#DFB97EFF")]
	[InlineData(Env.Desert, "#FFBB7DFF", 0.003f, "#FFCF9BFF")]
	public void LevelStartSetsUpTheEnvironmentTheCarAndTheMission(Env environment, string fog, float density, string light)
	{
		GameManager gm = StartLevel(Mission.Drift, environment, 4);
		int i = (int)environment;
		// Only the object at the environment's own index is active, for scenery and particles
		// alike.
		Assert.Equal(Enumerable.Range(0, 3).Select(k => k == i), gm.Enviornments.Select(e => e.activeSelf));
		Assert.Equal(Enumerable.Range(0, 3).Select(k => k == i), gm.enviornmentParticles.Select(e => e.activeSelf));
		Color expected;
		ColorUtility.TryParseHtmlString(fog, out expected);
		Assert.Equal(expected, RenderSettings.fogColor);
		Assert.Equal(density, RenderSettings.fogDensity);
		ColorUtility.TryParseHtmlString(light, out expected);
		Assert.Equal(expected, GameObject.FindGameObjectWithTag("MainLight").GetComponent<Light>().color);

		AudioSource music = gm.GetComponentInChildren<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Contains(music.clip, gm.musicClips);
		// Snow spawns at x 0, Desert at x 200, as Scenes placed the spawn points.
		Assert.Equal(gm.spawnPoints[i].position, Car().transform.position);
		Assert.Same(Car().transform, Object.FindObjectOfType<RCCCarCamera>().playerCar);
		Assert.All(EffectsManager.Instance.effects[0].GetComponentsInChildren<ParticleSystem>(), ps => Assert.Equal(gm.effectColor[i], ps.startColor));
		Assert.Equal("Drift", gm.missionText.text);
		// Level 4 shows MissionString[3]: the index is the level minus one.
		Assert.Equal(gm.MissionString[3], gm.MissionDetail.text);
	}

	[Fact]
	public void CarSpeedsUpSlowsDownFliesAndLands()
	{
		StartLevel(Mission.Speed);
		SUVStatePattern car = Car();
		// 30 m/s reads 108 km/h through RCCCarControllerV2.speed and reaches the super state; 20
		// m/s, 72 km/h, returns it to normal and clears speedTime.
		car.CarRigidbody.velocity = new Vector3(0, 0, 30);
		Run(1);
		Assert.Same(car.superState, car.currentState);
		Assert.True(car.speedParticle.isPlaying);
		Assert.True(car.speedTime > 0.9f);
		car.CarRigidbody.velocity = new Vector3(0, 0, 20);
		Run(Program.Step);
		Assert.Same(car.normalState, car.currentState);
		Assert.Equal(0, car.speedTime);

		car.CarRigidbody.velocity = new Vector3(0, 0, 30);
		Run(Program.Step);
		// Lifted 10.5 m, the car finds no ground within two frames and turns airborne with its
		// controller off.
		car.transform.position = new Vector3(0, 10.5f, car.transform.position.z);
		Input.acceleration = new Vector3(0.5f, 0, -0.25f);
		Run(2 * Program.Step);
		Assert.Same(car.airBorn, car.currentState);
		Assert.False(car.grounded);
		Assert.False(car.carControl.enabled);
		Assert.Equal(0, car.CarRigidbody.angularDrag);
		// The spins asserted here are three times the tilt: tilt z -0.25 gives x -0.75, and tilt x
		// 0.5 gives y 1.5.
		Assert.Equal(-0.75f, car.CarRigidbody.angularVelocity.x, 4);
		Assert.Equal(1.5f, car.CarRigidbody.angularVelocity.y, 4);

		Engine.Collide(car.gameObject, Scenes.ground);
		Run(Program.Step);
		Assert.Same(car.normalState, car.currentState);
		Assert.True(car.carControl.enabled);
		// The landing pays 50 coins and plays effects 0 and 2, not 1.
		Assert.Equal(50, PlayerPrefs.GetInt("Earning"));
		Assert.Equal(new[] { true, false, true }, EffectsManager.Instance.effects.Select(e => e.GetComponentInChildren<ParticleSystem>().isPlaying));
	}

	[Theory]
	[InlineData(Mission.Travel, 240)]
	[InlineData(Mission.Drift, 3)]
	[InlineData(Mission.Air, 3)]
	[InlineData(Mission.Speed, 6)]
	[InlineData(Mission.Distruct, 3)]
	public void EachMissionCountsItsFigureToTheTarget(Mission mission, int target)
	{
		GameManager gm = StartLevel(mission, Env.Green);
		// At most 3600 frames, two minutes at 30 frames a second; level 3's targets from SetLevel
		// are 80·3 = 240 distance, 3 drifts, 3 air, 2·3 = 6 speed and 3 boxes.
		for (int frame = 0; frame < 3600 && !gm.missionCondition; frame++)
			Run(Program.Step, gm);
		Assert.Equal(target + "/" + target, gm.MissionText.text);
		Assert.Same(gm.endSprites[0], gm.EndSptire.sprite);
	}

	[Fact]
	public void DriftBoxAndDistanceCountersKeepTheirRules()
	{
		GameManager gm = StartLevel(Mission.Drift);
		SUVStatePattern car = Car();
		// Drives until the first drift, leaving driftValue at 2; then, with the car stopped,
		// frames run until the count leaves 1, when the value reads 96 and the text 0.
		while (car.driftCount == 0)
			Run(Program.Step, gm);
		Assert.Equal(2, car.driftValue);
		car.CarRigidbody.velocity = Vector3.zero;
		while (car.driftCount == 1)
			Engine.Frame(Program.Step);
		Assert.Equal(96, car.driftValue);
		Assert.Equal("0", gm.DriftCountText.text);

		// A flight adds no distance, and a box counts once.
		car.transform.position += Vector3.up * 10.5f;
		car.CarRigidbody.velocity = new Vector3(0, 0, 30);
		Run(2 * Program.Step);
		Assert.False(car.grounded);
		// About a second of flight at 30 m/s covers some 30 m, yet the distance grows by about one
		// frame's 1 m, from the landing frame.
		float before = car.distanceTraveled;
		Run(1);
		Engine.Collide(car.gameObject, Scenes.ground);
		Run(Program.Step);
		Assert.InRange(car.distanceTraveled - before, 0.9f, 1.1f);
		// Two contacts with the same copied box count it once.
		GameObject box = Object.Instantiate(gm.DestructionBox, Vector3.zero, Quaternion.identity) as GameObject;
		Engine.Collide(car.gameObject, box);
		Engine.Collide(car.gameObject, box);
		Assert.Equal(1, car.distructionCount);
	}

	[Fact]
	public void CountdownShowsTheTimeAndFailsWhenItRunsOut()
	{
		GameManager gm = StartLevel(Mission.Travel, adjust: () => LevelInfo.levelTime = 61);
		// 61 s shows as 1:01; after 1.5 s the text reads 59 Sec.
		Assert.Equal("1:01", gm.timeText.text);
		Run(1.5f);
		Assert.Equal("59 Sec", gm.timeText.text);
		Assert.False(gm.EndSptire.gameObject.activeSelf);
		Run(60);
		Assert.True(gm.EndSptire.gameObject.activeSelf);
		Assert.Same(gm.endSprites[1], gm.EndSptire.sprite);
		// The timeout shows the fail sprite and slows time to 0.2.
		Assert.Equal(0.2f, Time.timeScale);

		// Meeting the goal after the timeout leaves the fail: no unlock, no coins, no menu.
		LevelInfo.distanceToTravel = 0;
		Run(6);
		Assert.Same(gm.endSprites[1], gm.EndSptire.sprite);
		Assert.Equal(new[] { 0, 0 }, new[] { PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("Earning") });
		Assert.Empty(SceneManager.loaded);

		// Restart leaves the slow motion behind: the next level loads after 2 s at normal time.
		gm.Restart();
		Run(2.1f);
		Assert.Equal(new[] { 2 }, SceneManager.loaded);
		Assert.Equal(1, Time.timeScale);
	}

	/// <summary>
	/// savedLevel -1 leaves the Level key unset; winning level n saves n + 1 only when above the
	/// saved level, and never past 25.
	/// </summary>
	[Theory]
	[InlineData(-1, 1, 2)]
	[InlineData(5, 5, 6)]
	[InlineData(5, 3, 5)]
	[InlineData(25, 25, 25)]
	public void WinUnlocksOncePaysAndReturnsToTheMenu(int savedLevel, int played, int unlocked)
	{
		GameManager gm = StartLevel(Mission.Travel, Env.Snow, played, () =>
		{
			if (savedLevel > 0)
				PlayerPrefs.SetInt("Level", savedLevel);
			// A zero distance target wins on the first frame, so the win sprite and the 0.2 time
			// scale are already set when StartLevel returns.
			LevelInfo.distanceToTravel = 0;
		});
		Assert.Same(gm.endSprites[0], gm.EndSptire.sprite);
		Assert.Equal(0.2f, Time.timeScale);
		// The menu loads between 4.5 and 5.5 host seconds after the win, and the win pays 200
		// coins.
		Run(4.5f);
		Assert.Empty(SceneManager.loaded);
		Run(1);
		Assert.Equal(new[] { 1 }, SceneManager.loaded);
		Assert.Equal(unlocked, PlayerPrefs.GetInt("Level"));
		Assert.Equal(200, PlayerPrefs.GetInt("Earning"));
	}

	[Fact]
	public void PauseSlowsTheGameAndAlternatesAds()
	{
		GameManager gm = StartLevel(Mission.Travel);
		AudioSource music = gm.GetComponentInChildren<AudioSource>();
		gm.PauseGame();
		Assert.True(gm.PausePanel.activeSelf);
		// Pausing drops music to 0.08 and time to 0.1; resuming restores 0.4 and 1, and the pauses
		// show Unity Ads, then Chartboost.
		Assert.Equal(0.08f, music.volume);
		Assert.Equal(0.1f, Time.timeScale);
		gm.PauseGame();
		Assert.False(gm.PausePanel.activeSelf);
		Assert.Equal(0.4f, music.volume);
		Assert.Equal(1, Time.timeScale);
		gm.PauseGame();
		Assert.Equal(new[] { "Unity Ads", "Chartboost" }, Ads.instance.shown);
	}

	/// <summary>
	/// pads picks the ad and advances: 0 shows AdMob and becomes 1, 1 Chartboost and 2, 2 Unity Ads
	/// and 0; Restart loads scene 2, Menu scene 1.
	/// </summary>
	[Theory]
	[InlineData(true, 0, 2, "AdMob interstitial", 1)]
	[InlineData(true, 1, 2, "Chartboost", 2)]
	[InlineData(false, 2, 1, "Unity Ads", 0)]
	public void RestartAndMenuShowAnAdThenLoad(bool restart, int pads, int scene, string ad, int nextPads)
	{
		GameManager gm = StartLevel(Mission.Travel);
		PlayerPrefs.SetInt("pads", pads);
		// Slow motion set beforehand shows that both calls restore a time scale of 1.
		Time.timeScale = 0.2f;
		if (restart)
			gm.Restart();
		else
			gm.Menu();
		Assert.True(gm.Loading.activeSelf);
		Assert.Equal(1, Time.timeScale);
		// The load lands between 1.9 and 2.1 s after the call.
		Run(1.9f);
		Assert.Empty(SceneManager.loaded);
		Run(0.2f);
		Assert.Equal(new[] { scene }, SceneManager.loaded);
		Assert.Equal(new[] { ad }, Ads.instance.shown);
		Assert.Equal(nextPads, PlayerPrefs.GetInt("pads"));
	}

	[Fact]
	public void PurchasedMenuFollowsTheLoadWithoutAds()
	{
		GameManager gm = StartLevel(Mission.Travel);
		// With Purchasing set, no ad shows and the loading slider follows the async load: after
		// two frames it stands partway, at most 0.5.
		PlayerPrefs.SetInt("Purchasing", 1);
		gm.Menu();
		Slider slider = gm.Loading.GetComponentInChildren<Slider>();
		Run(2 * Program.Step);
		Assert.InRange(slider.value, 0.01f, 0.5f);
		Assert.Empty(SceneManager.loaded);
		Run(0.2f);
		Assert.Equal(new[] { 1 }, SceneManager.loaded);
		Assert.Empty(Ads.instance.shown);
	}

	[Fact]
	public void IncreamentLevelStopsAtTwentyFive()
	{
		GameManager gm = StartLevel(Mission.Travel);
		// From an unset key the first call saves 2; at 25 the level stays.
		gm.IncreamentLevel();
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));
		PlayerPrefs.SetInt("Level", 25);
		gm.IncreamentLevel();
		Assert.Equal(25, PlayerPrefs.GetInt("Level"));
	}
}
