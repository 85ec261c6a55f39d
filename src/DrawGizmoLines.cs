using UnityEngine;

/// <summary>
/// Helper script that draws lines between given transforms.
/// </summary>
public class DrawGizmoLines : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        // Stops one short so that i+1 is a valid child index. With fewer than two children nothing
        // is drawn.
        for (int i = 0; i < transform.childCount - 1; i++)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.GetChild(i).position, transform.GetChild(i+1).position);            
        }
    }
}
