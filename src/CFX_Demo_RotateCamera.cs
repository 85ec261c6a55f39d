using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour {

    /// <summary>
    /// This is static, so it is shared by every instance. Clearing it halts all of them.
    /// </summary>
    public static bool rotating = true;    //if rotating is true, the camera gets rotated. It will not stop unless you manually switch this variable.
  
    public Transform rotationCenter;
    public float speed = 30f;


	void Update () {
        // Speed is in degrees per second around world up. At 30, one orbit takes 12 s.
        if (rotating) { transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime); }
	}
}
