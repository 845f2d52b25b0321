/*
 * Builds what the splash, menu and level scenes hold for the host and the tests, each after
 * Engine.Clear has ended the previous scene. Menu returns the quality panel with its three
 * markers, next to a main camera carrying the image effects. Level wires a GameManager to its
 * environments, spawn points, texts, effects and two prefabs, the car and the destruction box,
 * which stay out of the scene until copied. Nothing wakes here; the objects get Awake and Start on
 * the next Engine.Frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds what each scene holds, as the scene files would (they are not part of the scripts):
/// 0 splash, 1 menu, 2 level.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The position in this array is each environment's index, which the tests compare with
	/// (int)GameManager.EnviormentType.
	/// </summary>
	static readonly string[] environments = { "Snow", "Green", "Desert" };

	/// <summary>The level scene's ground, on the layer "Ground".</summary>
	public static GameObject ground;

	public static void Splash()
	{
		// Clearing sends OnDestroy to the old scene's woken behaviours before the new objects are
		// made.
		Engine.Clear();
		new GameObject("Splash").AddComponent<Splash>();
	}

	public static qualitysetting Menu()
	{
		Engine.Clear();
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>().hdr = true;
		camera.AddComponent<BloomOptimized>();
		camera.AddComponent<Antialiasing>();
		qualitysetting quality = new GameObject("QualitySetting").AddComponent<qualitysetting>();
		quality.lowimage = Child(quality.gameObject, "LowMarker");
		quality.mediumimage = Child(quality.gameObject, "MediumMarker");
		quality.highimage = Child(quality.gameObject, "HighMarker");
		quality.settingpannel = Child(quality.gameObject, "SettingPanel");
		// The panel is built closed; whether it opens is qualitysetting's choice at start.
		quality.settingpannel.SetActive(false);
		return quality;
	}

	/// <summary>The level scene; the Player and DestructionBox prefabs sit outside it.</summary>
	public static GameManager Level()
	{
		Engine.Clear();
		new GameObject("Directional Light") { tag = "MainLight" }.AddComponent<Light>();
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<RCCCarCamera>();
		// NameToLayer gives 8 here, so Physics.Raycast treats this object as a ground; the host
		// also reports landings on it through the static field.
		ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
		new GameObject("Ads").AddComponent<Ads>();
		new GameObject("RCCCarChange").AddComponent<RCCCarChange>();
		new GameObject("EffectsManager").AddComponent<EffectsManager>().effects = Enumerable.Range(0, 3).Select(i =>
		{
			GameObject effect = new GameObject("Effect" + i);
			Child(effect, "Particles").AddComponent<ParticleSystem>();
			return effect;
		}).ToArray();

		// Behaviours wake in creation order, so Ads, RCCCarChange, EffectsManager and
		// RCCCarCamera, which subscribes to the spawn event, have run their Awake before
		// GameManager's.
		GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
		Child(gm.gameObject, "Music").AddComponent<AudioSource>();
		// Environment i spawns the car at x = 100 i; its box points stand 20 apart ahead of it.
		gm.Enviornments = environments.Select((name, i) =>
		{
			// All environments start inactive; GameManager activates the chosen one.
			GameObject environment = Inactive(new GameObject(name));
			GameObject boxes = Child(environment, "Boxes");
			for (int k = 1; k <= 25; k++)
				Child(boxes, "Point").transform.position = new Vector3(100 * i, 0, 20 * k);
			return environment;
		}).ToArray();
		gm.enviornmentParticles = environments.Select(name => Inactive(new GameObject(name + "Particles"))).ToArray();
		gm.spawnPoints = environments.Select((name, i) =>
		{
			Transform spawn = Child(gm.gameObject, name + "Spawn").transform;
			spawn.position = new Vector3(100 * i, 0, 0);
			return spawn;
		}).ToArray();
		gm.effectColor = new[] { new Color(0.86f, 0.93f, 0.97f, 1), new Color(0.55f, 0.45f, 0.3f, 1), new Color(1, 0.73f, 0.49f, 1) };

		gm.DrifSlider = new GameObject("DriftSlider").AddComponent<Slider>();
		Child(gm.DrifSlider.gameObject, "DriftCount").AddComponent<Text>();
		gm.Loading = Inactive(new GameObject("Loading"));
		// The loading slider sits under the inactive Loading object and is reached through
		// GetComponentInChildren.
		Child(gm.Loading, "LoadingSlider").AddComponent<Slider>();
		gm.PausePanel = Inactive(new GameObject("PausePanel"));
		gm.timeText = new GameObject("Time").AddComponent<Text>();
		gm.missionText = new GameObject("MissionName").AddComponent<Text>();
		gm.MissionText = new GameObject("MissionProgress").AddComponent<Text>();
		gm.MissionDetail = new GameObject("MissionDetail").AddComponent<Text>();
		// In the tests, endSprites index 0 is the win and index 1 the fail.
		gm.EndSptire = Inactive(new GameObject("EndSprite")).AddComponent<Image>();
		gm.endSprites = new[] { new Sprite { name = "Win" }, new Sprite { name = "Fail" } };
		gm.MissionString = Enumerable.Range(1, 25).Select(level => "Level " + level + ": reach the target before the time runs out").ToArray();
		gm.musicClips = new[] { new AudioClip { name = "Drive" }, new AudioClip { name = "Cruise" } };

		GameObject car = new GameObject("SUV");
		car.AddComponent<Rigidbody>();
		car.AddComponent<RCCCarControllerV2>();
		car.AddComponent<RCCCarCameraConfig>();
		car.AddComponent<SUVStatePattern>().speedParticle = Child(car, "SpeedParticle").AddComponent<ParticleSystem>();
		// Engine.Prefab takes the car out of the scene, so only the copy that GameManager
		// instantiates wakes and is found.
		gm.Players = new[] { Engine.Prefab(car) };
		gm.DestructionBox = Engine.Prefab(new GameObject("DestructionBox") { tag = "DestructionBox" });
		return gm;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}
}
