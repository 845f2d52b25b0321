/*
 * While the car is in the air, the phone's tilt steers its spin. On landing it adds 50 to the
 * stored earnings, plays two landing effects, gives driving control back to the car controller and
 * returns to the normal state.
 */
using UnityEngine;

public class AirBorn : ISuveState
{
	SUVStatePattern SuvState;

	private float h;
	private float v;

	public AirBorn(SUVStatePattern statePattern, float hori)
	{
		SuvState = statePattern;
		h = hori;
	}


	public void UpdateState()
	{
		// Each frame this sets the world-space angular velocity directly, replacing any spin from
		// physics. It equals the tilt times 3, so an x-tilt of 0.5 gives a spin of 1.5 rad/s.
		SuvState.CarRigidbody.angularVelocity = new Vector3(SuvState.vertiTiltValue * 0.3f, SuvState.horiTiltValue * 0.3f, 0) * 10;

		if (SuvState.grounded) 
		{
			ToNormalState ();
		}
	}

	public void ToNormalState()
	{
		int earning = RCCCarChange.Instance.GetEarning();
		earning += 50;

		PlayerPrefs.SetInt ("Earning", earning);

		EffectsManager.Instance.PlayEffect (0, SuvState.transform.position + (-Vector3.up * 0.5f + SuvState.transform.forward));
		EffectsManager.Instance.PlayEffect (2, SuvState.transform.position);

		SuvState.carControl.enabled = true;

		SuvState.currentState = SuvState.normalState;

		SuvState.speedParticle.Stop ();

	}

	public void ToSuperState()
	{
		
	}

	public void ToAirBorn()
	{
		
	}
}
