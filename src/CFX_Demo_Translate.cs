/*
 * Randomly turns the object once at Start, then moves it each frame along axis in local space.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour {
    private Vector3 dir;
    public float speed = 30f;
    public Vector3 rotation = Vector3.forward;
    public Vector3 axis = Vector3.forward;
    public bool gravity;

    void Start() {
        dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
        // Per-component multiply: rotation (0,0,1) keeps only the random z angle.
        dir.Scale(rotation);
        transform.localEulerAngles = dir;
    }

    void Update() {
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
    }
	
}
