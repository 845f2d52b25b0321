/*
 * The contract for a car state: SUVStatePattern calls UpdateState each frame, and the To* methods
 * switch its currentState.
 */
using UnityEngine;

public interface ISuveState 
{
    void UpdateState();

    void ToNormalState();

    void ToSuperState();

    void ToAirBorn();
}
