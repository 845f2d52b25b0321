/*
 * Three seconds after the splash scene starts, it loads scene 1 by calling a method by name
 * through Invoke.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
	void Start ()
	{
		Invoke ("RemoveSplash", 3);
	}

	void RemoveSplash()
	{
		SceneManager.LoadScene (1);
	}
}
