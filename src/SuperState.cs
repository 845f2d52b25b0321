/*
 * The fast state, above speed 100. Each frame it checks for ground straight below. If none is
 * within 10 units on the Ground layer, it marks the car airborne, turns off the car controller and
 * angular drag, and hands over to AirBorn. Dropping below 100 resets the speed counter and returns
 * to the normal state.
 */
using UnityEngine;

public class SuperState : ISuveState
{
	SUVStatePattern SuvState;

	public SuperState(SUVStatePattern statePattern)
	{
		SuvState = statePattern;
	}

	public void UpdateState()
	{
		if (SuvState.carControl.speed < 100)
        {
            ToNormalState();
        }
		else
		{
			GroundCheck ();
		}
	}

	public void ToNormalState()
	{
		SuvState.speedTime = 0;
		SuvState.currentState = SuvState.normalState;
		SuvState.speedParticle.Stop ();
	}

	public void ToSuperState()
	{

	}

	public void ToAirBorn()
	{
		SuvState.speedParticle.Stop ();
		SuvState.currentState = SuvState.airBorn;
	}

	#region to see if player ground or not

	void GroundCheck()
	{
		Ray ray = new Ray(SuvState.transform.position, -Vector3.up);

		RaycastHit hit;

		// In the shown code this check only runs in this state, so the car only leaves the ground
		// while faster than 100.
		if (Physics.Raycast(ray, out hit, 10, SuvState.groundMask))
		{
			Debug.DrawRay(SuvState.transform.position, -Vector3.up, Color.blue);
		}else
		{
			SuvState.grounded = false;

			SuvState.carControl.enabled = false;

			SuvState.CarRigidbody.angularDrag = 0;

			// currentState is this SuperState at this point, so this calls its own ToAirBorn.
			SuvState.currentState.ToAirBorn();

		}


	}
	#endregion grounded or notS
}
