/*
 * Runs one level. It reads LevelInfo, turns on the matching environment, lighting and particles,
 * spawns the chosen car, and picks the mission counter to track. Each frame it updates the mission
 * progress text, counts down the level timer and shows the win or lose screen. On a win it saves
 * level progress and earnings once, then goes back to the menu. Restart and Menu reload scenes,
 * either directly or after a delay with a rotating ad, using the "pads" key that PauseGame also
 * cycles.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	public GameObject[] Players;

	public int playerID;

	public Transform[] spawnPoints;

	public GameObject[] enviornmentParticles;

	[HideInInspector]
	public Transform Snowfall;

	public Slider DrifSlider;

	public GameObject DestructionBox;

	public bool missionCondition, failCondition;

	public Text timeText;

	public Sprite[] endSprites;

	public Image EndSptire;

	public Text MissionText, MissionDetail;

	public string[] MissionString;

	public GameObject PausePanel;

	/// <summary>
	/// Values are those of LevelInfo.envType, so their order must match the indices of
	/// Enviornments, enviornmentParticles, spawnPoints and effectColor.
	/// </summary>
	public enum EnviormentType
	{
		Snow,
		Green,
		Desert
	}

	public GameObject Loading;

	public AudioClip[] musicClips;

	public Text missionText;

	public enum MissionType
	{
		Travel,
		Drift,
		Air,
		Speed,
		Distruct
	}

	public Color[] effectColor;

	[HideInInspector]
	public ParticleSystem[] dropBlast;

	public MissionType Missions;

	public EnviormentType enviornment;

	/// <summary>
	/// The event is static, so a handler stays registered across scene loads until it removes
	/// itself. SpawnPlayer raises it with the new car.
	/// </summary>
	public delegate void PlayerSpawned (GameObject player);
	static event PlayerSpawned playerSpawned;

	public static event PlayerSpawned OnPLayerSPawned
	{
		add{ playerSpawned += value;}
		remove{ playerSpawned -= value;}
	}

	GameObject playerObj;



	[HideInInspector]
	public Text DriftCountText;

	//setupEnviornment
	public GameObject[] Enviornments;
	GameObject ThisEnviornemnt;

	SUVStatePattern suvState;
	Light MainLight;
	GameObject BoxPoint;

	List<GameObject> boxList;

	AudioSource backGroundMusic;

	float levelTime;

	bool updated, pause;

	Slider loadingSlider;
	AsyncOperation async = null;

	private static GameManager _instance;
	public static GameManager Instance{ get{ return _instance;}}

	void Awake()
	{
		pause = false;
		MainLight = GameObject.FindGameObjectWithTag ("MainLight").GetComponent<Light> ();

		backGroundMusic = GetComponentInChildren<AudioSource> ();

		// The level time is copied once here. TimeControl then counts this copy down by the frame
		// time.
		levelTime = LevelInfo.levelTime;
	}

	void Start ()
	{
		
		backGroundMusic.clip = musicClips [Random.Range(0,musicClips.Length)];

		backGroundMusic.Play ();
		updated = false;
		SetupEnviornment ();

		missionCondition = false;
		failCondition = false;

		playerID = RCCCarChange.selectedCar;

		// This must be set before SpawnPlayer, because the spawned car's Awake reads
		// GameManager.Instance during Instantiate.
		_instance = this;

		SpawnPlayer ();

		DriftCountText = DrifSlider.GetComponentInChildren<Text> ();

		SetupMission ();

		missionText.text = Missions.ToString ();

		SetEffectsColor ();

		// currentlevel is 1-based, so level 3 reads MissionString[2], and the array needs an entry
		// for every level.
		int level = LevelInfo.currentlevel - 1;

		MissionDetail.text = MissionString [level]; 
	}

	void Update ()
	{
		CheckForMissionComplete ();

		TimeControl ();

		GameOver ();
	}

	void SetEffectsColor ()
	{
		
		dropBlast = EffectsManager.Instance.effects [0].GetComponentsInChildren<ParticleSystem> ();
		int enviornmentType = LevelInfo.envType; 

	
		foreach (ParticleSystem ps in dropBlast) 
		{
			// startColor only affects particles emitted after this point. effectColor must have an
			// entry for each environment index.
			ps.startColor = effectColor[enviornmentType];
		}

		Debug.Log (enviornmentType);
	}

	public void PauseGame()
	{
		pause = !pause;

		if(pause)
		{
			backGroundMusic.volume = 0.08f;
			PausePanel.SetActive(true);
			// Time is slowed to 0.1 rather than stopped, so physics and coroutines keep running at
			// a tenth of normal speed while paused.
			Time.timeScale = 0.1f;

			// Pausing alternates between the two ads. The same "pads" key is also cycled through
			// three values by LoadSceneWithAd.
			if(PlayerPrefs.GetInt("pads") == 0)//pads = 0;
			{
				Ads.instance.ShowUnityAd ();
				PlayerPrefs.SetInt ("pads", 1);
			}
			else//pads = 1, or 2 from the restart and menu rotation;
			{
					Ads.instance.ShowChartboost  ();
				PlayerPrefs.SetInt ("pads", 0); 
			}
		}
		else
		{
			backGroundMusic.volume = 0.4f;
			PausePanel.SetActive(false);
			Time.timeScale = 1f;
		}
	}

	void SetupEnviornment()
	{

		int index = LevelInfo.envType;
		 
		Enviornments [index].SetActive (true);

		ThisEnviornemnt = Enviornments [index]; 

		enviornmentParticles [index].SetActive (true);

		// Every environment needs a direct child named "Boxes". PoolBoxes places the destruction
		// boxes at its children.
		BoxPoint = ThisEnviornemnt.transform.FindChild ("Boxes").gameObject;

		Snowfall = enviornmentParticles [index].transform;

		//setup the Light Color according to the enviornment;


		switch (index) 
		{
		// These case numbers follow the order of EnviormentType: Snow, Green, Desert. Any other
		// index leaves the fog and light as they are.
		case 0:
			SetupEnviornmentLighting("#DCECF7FF", "#DFB97EFF", 0.005f);
			break;

		case 1:
			SetupEnviornmentLighting("#99AEBDFF", "#DFB97EFF", 0.002f);
			break;

		case 2:
			SetupEnviornmentLighting("#FFBB7DFF", "#FFCF9BFF", 0.003f);
			break;
		}
	}





	#region VERYIMPORTANT

	void SetupEnviornmentLighting(string fogColor, string mainLightColor, float fogValue)
	{
		Color col = new Color ();

		ColorUtility.TryParseHtmlString(fogColor, out col);

		RenderSettings.fogColor = col;

		RenderSettings.fogDensity = fogValue;

		Color newCol = new Color ();

		ColorUtility.TryParseHtmlString (mainLightColor, out newCol);

		MainLight.color = newCol;
	}


	void SpawnPlayer()
	{

		int index = LevelInfo.envType;

		Transform playerPos = spawnPoints [index];

		// playerID comes from RCCCarChange.selectedCar and indexes Players. The car spawns at the
		// spawn point of the current environment.
		playerObj = Instantiate (Players[playerID], playerPos.position, playerPos.rotation) as GameObject;

		suvState = playerObj.GetComponent<SUVStatePattern> ();

		// Handlers receive the car after suvState has been cached.
		playerSpawned (playerObj);

	}

	void SetupMission()
	{
		// levelType is cast by value, so the order of MissionType has to match the level data.
		Missions = (MissionType)LevelInfo.levelType;

		Debug.Log (Missions);

		switch (Missions) 
		{
		case MissionType.Travel:
			missionCondition = suvState.distanceTraveled >= LevelInfo.distanceToTravel;
			break;

		case MissionType.Drift:
			missionCondition = suvState.driftCount >= LevelInfo.driftCount;
			break;

		case MissionType.Air:
			missionCondition = suvState.airTime >= LevelInfo.airTime;
			break;

		case MissionType.Speed:
			missionCondition = suvState.speedTime >= LevelInfo.speedTime;
			break;

		case MissionType.Distruct:
			missionCondition = suvState.distructionCount >= LevelInfo.distriction;
			PoolBoxes();
			break;

		}
	}

	void PoolBoxes()
	{
		
		int boxNum = LevelInfo.distriction;
		boxList = new List<GameObject> ();
		for (int i = 0; i < boxNum; i++) 
		{
			GameObject boxInstance = Instantiate (DestructionBox, Vector3.zero, Quaternion.identity)  as GameObject;
			// Box i goes to child i of Boxes, so Boxes needs at least LevelInfo.distriction
			// children, or GetChild throws.
			boxInstance.transform.position = BoxPoint.transform.GetChild (i).position;
			boxList.Add (boxInstance);
		}
		Debug.Log (boxList.Count);
	}
		
	IEnumerator ToMenu ()
	{
		// WaitForSeconds uses scaled time. With the win screen's timeScale of 0.2, this one second
		// lasts about five real seconds.
		yield return new WaitForSeconds(1f);

		SceneManager.LoadScene (1);
	}

	/// <summary>
	/// Runs every frame; a win takes priority over a timeout in the same frame, and none counts after
	/// it.
	/// </summary>
	void GameOver()
	{
		if (missionCondition && !failCondition) 
		{
			EndSptire.gameObject.SetActive (true);
			Time.timeScale = 0.2f;
			EndSptire.sprite = endSprites [0];

			// updated makes the reward run only once, even though GameOver runs every frame while
			// the win holds.
			if (!updated) 
			{
				int level = 0;

				if (PlayerPrefs.HasKey("Level"))
				{
					level = PlayerPrefs.GetInt ("Level");
			
				} 
				else 
				{
					level = 1;
				}

				// The stored level only rises when the player beats their furthest level. With a
				// stored 3, winning level 3 saves 4, while replaying level 2 saves nothing. It
				// stops at 25.
				if(LevelInfo.currentlevel >= level && LevelInfo.currentlevel < 25)
				{
					level++;

					PlayerPrefs.SetInt("Level", level);

				}

				IncreamentEarning(200);
				updated = true;
				StartCoroutine (ToMenu ());
			}
		} 
		else if (failCondition) 
		{
			EndSptire.gameObject.SetActive (true);
			EndSptire.sprite = endSprites [1];
			// Not once Restart or Menu shows Loading, so their reset to 1 holds into the next scene.
			if (!Loading.activeSelf)
				Time.timeScale = 0.2f;
		}
	}

	public void IncreamentEarning(int inc)
	{
		int earning = PlayerPrefs.GetInt("Earning");

		earning += inc;

		PlayerPrefs.SetInt("Earning", earning);
	}
		
	public void TimeControl()
	{
		// TimeSpan.ToString gives "hh:mm:ss.fffffff". For 95.3 s that is "00:01:35.3000000", so
		// characters 4 to 7 show "1:35". For 45.2 s, characters 6 and 7 show "45 Sec".
		System.TimeSpan timeLeft = System.TimeSpan.FromSeconds (levelTime);

		if (timeLeft >= System.TimeSpan.FromSeconds(60))
		{
            timeText.text = timeLeft.ToString().Substring(4, 4);
		} 
		else 
		{
            timeText.text = timeLeft.ToString().Substring (6, 2) + " Sec";
		}

		// Checked before the subtraction, so the fail fires one frame after time reaches zero, unless
		// the mission is already met.
		if (levelTime <= 0 && !missionCondition) 
		{
			failCondition = true;

		}

		levelTime -= Time.deltaTime;
	}

	public void CheckForMissionComplete()
	{
		// The condition is recomputed every frame from the car's counters, so it follows the
		// current counter value. The Speed counter, for example, resets to 0 when the car slows
		// down.
		switch (Missions) 
		{
		case MissionType.Travel:
			missionCondition = suvState.distanceTraveled >= LevelInfo.distanceToTravel;
			MissionText.text = (int)suvState.distanceTraveled + "/" + LevelInfo.distanceToTravel;
			break;

		case MissionType.Drift:
			MissionText.text = suvState.driftCount +"/"+ LevelInfo.driftCount;
			missionCondition = suvState.driftCount >= LevelInfo.driftCount;
			break;

		case MissionType.Air:

			MissionText.text = (int)suvState.airTime + "/" +  LevelInfo.airTime;
			missionCondition = suvState.airTime >= LevelInfo.airTime;
			break;

		case MissionType.Speed:
			MissionText.text = (int)suvState.speedTime + "/" +  LevelInfo.speedTime ;
			missionCondition = suvState.speedTime >= LevelInfo.speedTime;
			break;

		case MissionType.Distruct:
			MissionText.text = suvState.distructionCount + "/" +  LevelInfo.distriction;
			missionCondition = suvState.distructionCount >= LevelInfo.distriction;
			break;

		}
	}

	#endregion VERYIMPORTANT


	public void Restart()
	{
		// When the "Purchasing" key is 1, the scene loads asynchronously with a progress bar and
		// no ad.
		if (PlayerPrefs.GetInt ("Purchasing") == 1) 
		{
			Loading.SetActive (true);
			Debug.Log ("Unlocked");
			LoadScene (2, Loading);
		} 
		else 
		{
			StartCoroutine (LoadSceneWithAd (2));
		}
		// The coroutine has already reached its first yield at this point. The reset to 1 makes
		// its two-second wait last two real seconds.
		Time.timeScale = 1;
	}

	IEnumerator LoadSceneWithAd(int scene)
	{
		Loading.SetActive(true);
		yield return new WaitForSeconds (2);
		// SceneManager.LoadScene finishes later in the frame, so the ad code below still runs.
		SceneManager.LoadScene (scene);

		// Ads rotate through three values: 0 shows one ad, 1 the next, 2 the third, then the
		// rotation starts again at 0.
		if(PlayerPrefs.GetInt("pads") == 0)//pads = 0;
		{
			Ads.instance.ShowAdmobInterstitialAd();
			PlayerPrefs.SetInt ("pads", 1);
		}
		else if(PlayerPrefs.GetInt("pads") == 1)//pads = 1;
		{
			Ads.instance.ShowChartboost  ();
			PlayerPrefs.SetInt ("pads", 2);
		}
		else if(PlayerPrefs.GetInt("pads") == 2)//pads = 2;
		{
			Ads.instance.ShowUnityAd();
			PlayerPrefs.SetInt ("pads", 0);
		}
	}


	public void Menu()
	{
		if (PlayerPrefs.GetInt ("Purchasing") == 1)
		{
			Loading.SetActive(true);
			LoadScene (1, Loading);
		}
		else 
		{
			StartCoroutine (LoadSceneWithAd (1));
		}
		Time.timeScale = 1;
	}

	public void IncreamentLevel()
	{
		int level = 0;

		if (PlayerPrefs.HasKey("Level"))
		{
			level = PlayerPrefs.GetInt ("Level");

		} 
		else 
		{
			level = 1;
		}

		// Unlike GameOver, this raises whatever level is stored, capped at 25, and always writes
		// the key.
		if(level < 25)
		{
			level++;
		}
		PlayerPrefs.SetInt("Level", level);
	}

	#region Async

	void LoadScene (int level, GameObject loadingScreen)
	{
		loadingScreen.SetActive (true);

		loadingSlider = loadingScreen.GetComponentInChildren<Slider> ();
		
		StartCoroutine (LoadAsyncGameplay (level));
	}

	IEnumerator LoadAsyncGameplay(int lev)
	{
		async = SceneManager.LoadSceneAsync(lev);

		while (!async.isDone)
		{

			// The bar moves 5·deltaTime of the remaining gap toward the load progress each frame,
			// so it eases toward the value rather than jumping.
			loadingSlider.value = Mathf.Lerp (loadingSlider.value, async.progress, 5f * Time.deltaTime);

			yield return null;
		}
	}

	#endregion Async
}
