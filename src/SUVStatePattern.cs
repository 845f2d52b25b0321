/*
 * Sits on the spawned car. It caches the car's components and runs the normal, fast and airborne
 * states each frame. It reads the accelerometer for the airborne steering, fills the drift bar
 * from sideways sliding, and updates the single mission counter chosen for the level's mission.
 * GameManager reads those counters to judge the mission. Collisions mark landings and count
 * destroyed boxes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SUV state pattern.
/// </summary>
public class SUVStatePattern : MonoBehaviour 
{
	public bool grounded;

	public ParticleSystem speedParticle;

	[HideInInspector]
	public Rigidbody CarRigidbody;

	[HideInInspector]
	public RCCCarControllerV2 carControl;

	[HideInInspector]
	public float driftValue;

	[HideInInspector]
	public int groundMask;

	[HideInInspector]
	public int driftCount;

	public float distanceTraveled;

	[HideInInspector]
	public float airTime;

	[HideInInspector]
	public float speedTime;

	[HideInInspector]
	public int distructionCount;

	[HideInInspector]
	public int missionInfo;

	Slider DriftSlider;

	Transform snowFallTransform;

	[HideInInspector]
	public RCCCarCamera cam;

	[HideInInspector]
	public float defaultDistanceCam;

	Vector3 lastPos;
	// STATE STUFF

	public ISuveState currentState;
	public NormalState normalState;
	public SuperState superState;
	public AirBorn airBorn;

	public delegate void MultiConditionDelegate();

	MultiConditionDelegate myConditionDelegate;

	public float horiTiltValue;



	public float vertiTiltValue;



	void Awake () 
	{
		carControl = GetComponent<RCCCarControllerV2>();

		CarRigidbody = GetComponent<Rigidbody>();

		// GameManager.Instance must already be set when the car is instantiated. Each change to
		// the drift slider's value runs UpdateDriftCount.
		DriftSlider = GameManager.Instance.DrifSlider;

		DriftSlider.onValueChanged.AddListener ((float a)=> UpdateDriftCount());
	}

	void OnEnable()
	{
		cam = FindObjectOfType<RCCCarCamera>();
		defaultDistanceCam = GetComponent<RCCCarCameraConfig>().distance;
	}

	void Start () 
	{
		distanceTraveled = 0;
		lastPos = transform.position;
		driftValue = 0;

		// SetupEnviornment has already chosen this transform before the car spawns.
		snowFallTransform = GameManager.Instance.Snowfall;//assign from the first scene;

		groundMask = LayerMask.GetMask("Ground");

		// The states are created here, not in Awake. currentState is null until Start runs.
		normalState = new NormalState(this);
		superState = new SuperState(this);
		airBorn = new AirBorn(this, horiTiltValue);

		currentState = normalState;

		grounded = true;

		SetupCondtionUpdate ();
	} 


	void Update () 
	{

		UpdateSnowfallPosition ();

		myConditionDelegate ();

		horiTiltValue = Input.acceleration.x  ;

		vertiTiltValue = Input.acceleration.z ;

		// The drift bar fills while the car slides sideways and drains while it grips.
		float slide = Mathf.Abs (transform.InverseTransformDirection (CarRigidbody.velocity).x);
		// Sideways speed above 3 fills the bar at 50 per second; otherwise it drains at 10 per
		// second, within 0 to 100. Filling from 0 therefore takes 2 seconds of sliding.
		driftValue = Mathf.Clamp (driftValue + (slide > 3 ? 50 : -10) * Time.deltaTime, 0, 100);

		// Changing the value fires onValueChanged, which runs UpdateDriftCount.
		DriftSlider.value = driftValue;

		// The current state runs after the counters, so a transition takes effect from the next
		// frame.
		currentState.UpdateState();
	}

	void SetupCondtionUpdate()
	{
		// Only the counter method added here runs each frame through myConditionDelegate. The
		// other counters stay at zero.
		switch ((GameManager.MissionType)LevelInfo.levelType) 
		{
		case GameManager.MissionType.Travel:
			myConditionDelegate += UpdateDistanceTraveled;
			missionInfo = (int)distanceTraveled;
			break;

		case GameManager.MissionType.Drift:
			myConditionDelegate +=  UpdateDistanceTraveled;
			missionInfo = driftCount;
			break;

		case GameManager.MissionType.Air:
			myConditionDelegate += UpdateAirTime;
			missionInfo = (int)airTime;
			break;

		case GameManager.MissionType.Speed:
			myConditionDelegate += UpdateSpeedTime;
			missionInfo = (int)speedTime;
			break;

		case GameManager.MissionType.Distruct:
			myConditionDelegate += UpdateAirTime;
			missionInfo = distructionCount;
			break;

		}
	}

	void UpdateSnowfallPosition()
	{
		// Each frame the effect moves 9·deltaTime of the way toward a point one unit above the
		// car.
		snowFallTransform.position = Vector3.Lerp (snowFallTransform.position, transform.position + Vector3.up, 9 * Time.deltaTime);
	}

	public void UpdateDriftCount()
	{
		// A full bar scores a drift and resets the bar to 2. An empty bar takes a drift back and
		// refills to 96, so after that it takes about 9.5 seconds of grip ((96−1)/10) to lose
		// another.
		if (driftValue >= 99) {
			driftCount++;
			Debug.Log (driftCount);
			driftValue = 2;
		}

		else if (driftValue < 1 && driftCount > 0) {
			driftCount--;
			driftValue = 96;
		}

		GameManager.Instance.DriftCountText.text = driftCount.ToString ();
	}

	public void UpdateDistructionCount()
	{
		distructionCount++;
	}

	/// <summary>
	/// A pooled DestructionBox counts once: it loses its tag. Any other contact is a landing.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.tag == "DestructionBox") 
		{
			// After the tag is changed, later hits on this box land in the else branch as a
			// landing.
			col.gameObject.tag = "Untagged";
			UpdateDistructionCount ();
		}
		else
		{
			grounded = true;
		}
	}

	/// <summary>
	/// Only ground movement counts; lastPos follows the car in the air too, so a landing adds none of
	/// the flight.
	/// </summary>
	void UpdateDistanceTraveled()
	{
		if (grounded) 
		{
			distanceTraveled += Vector3.Distance (lastPos, transform.position);
		}

		lastPos = transform.position;
	}

	void UpdateAirTime()
	{
		if (!grounded) 
		{
			airTime += Time.deltaTime;
		}
	}

	void UpdateSpeedTime()
	{
		if (currentState == superState) 
		{
			// SuperState.ToNormalState resets this to 0, so only an unbroken stretch above speed
			// 100 builds it up.
			speedTime += Time.deltaTime;
			Debug.Log ((int)speedTime);
		}
	}
}
