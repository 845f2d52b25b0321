using UnityEngine;

/// <summary>
/// Holds the chosen car and the player's coins.
/// </summary>
public class RCCCarChange : MonoBehaviour
{
	// Indexes GameManager.Players; the car-select menu sets it.
	public static int selectedCar;

	private static RCCCarChange _instance;
	public static RCCCarChange Instance{ get{ return _instance;}}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Coins saved under "Earning", the key that GameManager.IncreamentEarning and AirBorn write.
	/// </summary>
	public int GetEarning()
	{
		return PlayerPrefs.GetInt ("Earning");
	}
}
