// Stand-in for the car-controller package (RCC), not the package: only the members the scripts use.
// The host drives the car's Rigidbody as the player's input would.
using UnityEngine;

/// <summary>The car's controller; the states switch it off in the air and on at landing.</summary>
public class RCCCarControllerV2 : MonoBehaviour
{
	/// <summary>km/h, from the car's Rigidbody.</summary>
	public float speed { get { return GetComponent<Rigidbody>().velocity.magnitude * 3.6f; } }
}

/// <summary>The scene's camera: it takes each car that GameManager spawns and follows it.</summary>
public class RCCCarCamera : MonoBehaviour
{
	public Transform playerCar;

	void Awake()
	{
		GameManager.OnPLayerSPawned += SetPlayerCar;
	}

	void OnDestroy()
	{
		GameManager.OnPLayerSPawned -= SetPlayerCar;
	}

	public void SetPlayerCar(GameObject player)
	{
		playerCar = player.transform;
	}

	void Update()
	{
		if (playerCar != null)
			transform.position = playerCar.position - playerCar.forward * playerCar.GetComponent<RCCCarCameraConfig>().distance;
	}
}

/// <summary>How far behind its car the camera stays.</summary>
public class RCCCarCameraConfig : MonoBehaviour
{
	public float distance = 6;
}
