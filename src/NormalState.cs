/*
 * The car's ordinary driving state. It enters the fast state above speed 100, restarting the speed
 * particle effect.
 */
using UnityEngine;
/// <summary>
/// Normal state.
/// </summary>
public class NormalState : ISuveState
{
	SUVStatePattern SuvState;

	public NormalState(SUVStatePattern statePattern)
	{
		SuvState = statePattern;
	}

	public void UpdateState()
	{
		// This uses a strict > 100, while SuperState leaves on < 100. A speed of exactly 100
		// therefore keeps whichever state is current.
		if (SuvState.carControl.speed > 100)
        {
            ToSuperState();
        }
	}

	public void ToNormalState()
	{
		
	}

	public void ToSuperState()
	{
		if (SuvState.speedParticle.isPlaying) 
		{
			SuvState.speedParticle.Stop ();
        }
		// Stopping first makes Play restart the effect from the beginning.
		SuvState.speedParticle.Play ();
		SuvState.currentState = SuvState.superState;
	}

	public void ToAirBorn()
	{
		SuvState.speedParticle.Stop ();
		SuvState.currentState = SuvState.airBorn;
	}
}
