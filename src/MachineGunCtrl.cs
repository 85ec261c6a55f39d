/*
 * Moves the gun to its aiming offset in IDLE or ATTACK and to its running offset in every other
 * state.
 */
using UnityEngine;

public class MachineGunCtrl : MonoBehaviour
{
    public Vector3 runningPosition;
	public Vector3 aimingPosition;

    public void SetState(Data.State state)
    {
       if (state == Data.State.IDLE || state == Data.State.ATTACK)
        {
            transform.localPosition = aimingPosition;
        } else
        {
            transform.localPosition = runningPosition;
        }
    }
}
