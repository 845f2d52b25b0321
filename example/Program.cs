using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: builds each scene, runs its frames, feeds the player's input and prints what the
/// scripts show. Usage: Example MISSION ENVIRONMENT LEVEL [SECONDS], e.g. Example Drift Snow 3; a
/// short countdown (Example Travel Desert 20 10) shows a fail and the Restart button.
/// </summary>
public static class Program
{
	public const float Step = 1 / 30f;

	public static int Main(string[] args)
	{
		GameManager.MissionType mission;
		GameManager.EnviormentType environment;
		int level, seconds = 120;
		if (args.Length < 3 || args.Length > 4 || !Enum.TryParse(args[0], out mission) || !Enum.TryParse(args[1], out environment)
			|| !int.TryParse(args[2], out level) || level < 1 || level > 25 || args.Length == 4 && !int.TryParse(args[3], out seconds))
		{
			Console.Error.WriteLine("usage: Example Travel|Drift|Air|Speed|Distruct Snow|Green|Desert LEVEL(1-25) [SECONDS]");
			return 2;
		}
		Engine.Reset();

		Scenes.Splash();
		Console.WriteLine("splash: loaded scene " + RunUntilLoad(null));

		qualitysetting quality = Scenes.Menu();
		Engine.Frame(Step);
		Console.WriteLine("menu: settings panel " + (quality.settingpannel.activeSelf ? "open" : "closed") + ", quality level " + QualitySettings.GetQualityLevel());
		quality.settingcross();

		// The level-select menu is not among the scripts: it would set LevelInfo and load scene 2.
		SetLevel(mission, environment, level);
		LevelInfo.levelTime = seconds;
		GameManager gm = Scenes.Level();
		Console.WriteLine("level: " + mission + " in " + environment + ", level " + level);
		int loaded = RunUntilLoad(gm);
		Console.WriteLine("end: " + gm.EndSptire.sprite.name + ", saved Level " + PlayerPrefs.GetInt("Level") + ", Earning " + PlayerPrefs.GetInt("Earning") + ", loaded scene " + loaded);
		return 0;
	}

	/// <summary>Targets grow with the level; the countdown gives two minutes.</summary>
	public static void SetLevel(GameManager.MissionType mission, GameManager.EnviormentType environment, int level)
	{
		LevelInfo.levelType = (int)mission;
		LevelInfo.envType = (int)environment;
		LevelInfo.currentlevel = level;
		LevelInfo.levelTime = 120;
		LevelInfo.distanceToTravel = 80 * level;
		LevelInfo.driftCount = level;
		LevelInfo.airTime = level;
		LevelInfo.speedTime = 2 * level;
		LevelInfo.distriction = level;
	}

	/// <summary>
	/// Runs frames until a scene loads and returns its build index. In a level it plays: pauses and
	/// resumes once, prints the texts each second, and presses Restart after a fail.
	/// </summary>
	static int RunUntilLoad(GameManager gm)
	{
		int loads = SceneManager.loaded.Count;
		for (int frame = 1; SceneManager.loaded.Count == loads; frame++)
		{
			if (gm != null)
				Play(gm, frame);
			Engine.Frame(Step);
		}
		return SceneManager.loaded.Last();
	}

	static void Play(GameManager gm, int frame)
	{
		if (frame > 1)
			Drive(gm);
		if (frame % 30 == 0)
			Console.WriteLine("  " + gm.timeText.text + " | " + gm.missionText.text + " " + gm.MissionText.text + " | drifts " + gm.DriftCountText.text);
		if (frame == 150 || frame == 160)
		{
			gm.PauseGame();
			Console.WriteLine(gm.PausePanel.activeSelf ? "  paused" : "  resumed");
		}
		if (gm.failCondition && !gm.Loading.activeSelf)
		{
			Console.WriteLine("  failed: Restart");
			gm.Restart();
		}
	}

	/// <summary>
	/// The player's input for the level's mission, through the car's Rigidbody (velocity in m/s; the
	/// car faces +z) and the phone's tilt. The host's ground stops a falling car and reports the contact.
	/// </summary>
	public static void Drive(GameManager gm)
	{
		SUVStatePattern car = UnityEngine.Object.FindObjectOfType<SUVStatePattern>();
		Vector3 position = car.transform.position;
		Vector3 velocity = new Vector3(0, car.CarRigidbody.velocity.y, 20);
		switch (gm.Missions)
		{
		case GameManager.MissionType.Drift:
			velocity.x = 8;
			break;
		case GameManager.MissionType.Speed:
			velocity.z = 35;
			break;
		case GameManager.MissionType.Air:
			velocity.z = 35;
			Input.acceleration = new Vector3(0.5f, 0, 0.5f);
			if (position.y > 0)
				velocity.y -= 9.81f * Step * Time.timeScale;
			else if (velocity.y < 0)
			{
				car.transform.position = new Vector3(position.x, 0, position.z);
				velocity.y = 0;
				Engine.Collide(car.gameObject, Scenes.ground);
			}
			else
				velocity.y = 20;
			break;
		case GameManager.MissionType.Distruct:
			GameObject box = Engine.objects.FirstOrDefault(g => g.tag == "DestructionBox");
			if (box == null)
				break;
			Vector3 toBox = box.transform.position - position;
			if (toBox.magnitude < 1)
				Engine.Collide(car.gameObject, box);
			velocity = toBox * (20 / Math.Max(toBox.magnitude, 0.01f));
			break;
		}
		car.CarRigidbody.velocity = velocity;
	}
}
