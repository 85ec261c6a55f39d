/*
 * Holds one relativeVelocity value for a layer object.
 */
using UnityEngine;

public class ParallaxLayerCtrl : MonoBehaviour
{
    public float relativeVelocity;
}
