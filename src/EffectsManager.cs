using UnityEngine;

/// <summary>
/// Holds the scene's effects; each one's ParticleSystems play where they are needed.
/// </summary>
public class EffectsManager : MonoBehaviour
{
	public GameObject[] effects;

	private static EffectsManager _instance;
	public static EffectsManager Instance{ get{ return _instance;}}

	void Awake()
	{
		_instance = this;
	}

	public void PlayEffect(int index, Vector3 position)
	{
		effects [index].transform.position = position;

		foreach (ParticleSystem ps in effects [index].GetComponentsInChildren<ParticleSystem> ()) 
		{
			ps.Play ();
		}
	}
}
