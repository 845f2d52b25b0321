/*
 * Keeps the graphics quality choice under the PlayerPrefs key "quality". The stored values 0, 1
 * and 2 map to project quality level indices 2, 3 and 6. Start reapplies the saved choice and
 * highlights its indicator image. The Quality buttons save and apply a new choice.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class qualitysetting : MonoBehaviour
{

	public GameObject lowimage,mediumimage,highimage,settingpannel;

	BloomOptimized bloom;
	Antialiasing antialiasing;

	void Awake()
	{
		bloom=Camera.main.GetComponent<BloomOptimized>();
		antialiasing = Camera.main.GetComponent<Antialiasing>();

	}
	void Start()
	{
			

		// An unset key reads as 0, so the settings panel opens on first launch. Setting the key to
		// 1 keeps it closed on later launches.
		if(PlayerPrefs.GetInt("settingpannel") == 0)
		{
			settingpannel.SetActive (true);

			PlayerPrefs.SetInt("settingpannel",1);
		}
	

		// An unset "quality" key also reads as 0, so the first run uses the low setting.
		if(PlayerPrefs.GetInt("quality")==0)
		{

				QualitySettings.SetQualityLevel(2);
				lowimage.SetActive(true);
				mediumimage.SetActive(false);
				highimage.SetActive(false);

		}
		if(PlayerPrefs.GetInt("quality")==1)
		{
			mediumimage.SetActive(true);
			QualitySettings.SetQualityLevel(3);
			lowimage.SetActive(false);
			highimage.SetActive(false);
		}
		if(PlayerPrefs.GetInt("quality")==2)
		{
			QualitySettings.SetQualityLevel(6);
			highimage.SetActive(true);
			lowimage.SetActive(false);
			mediumimage.SetActive(false);

		}
	}

	public void QualityHigh()
	{
		PlayerPrefs.SetInt("quality",2);
		highimage.SetActive(true);
		lowimage.SetActive(false);
		mediumimage.SetActive(false);
		QualitySettings.SetQualityLevel(6);
	}
	public void QualityMedium()
	{
		PlayerPrefs.SetInt("quality",1);
		mediumimage.SetActive(true);
		lowimage.SetActive(false);
		highimage.SetActive(false);
		QualitySettings.SetQualityLevel(3);
	}
	public void QualityLow()
	{
		PlayerPrefs.SetInt("quality",0);
		lowimage.SetActive(true);
		mediumimage.SetActive(false);
		highimage.SetActive(false);
		// Only the low choice changes HDR. Start does not turn it off when restoring a saved low
		// setting.
		Camera.main.hdr = false;
		QualitySettings.SetQualityLevel(2);
	}

	public void settingButton()
	{
		settingpannel.SetActive (true);
	}

	public void settingcross()
	{
		settingpannel.SetActive (false);
	}
}
