using UnityEngine;

public class WFX_Demo_DeleteAfterDelay : MonoBehaviour {
	//This script is just used to destory the current object
	public float delay = 1f;
	
	void Update () {
		//If the time has run out, destroy this gameObject
		delay -= Time.deltaTime;
		// The object is destroyed on the first frame the delay goes below zero. A delay of 0 means
		// the first Update.
		if (delay < 0) {
			Destroy(gameObject);
		}
	}
}
