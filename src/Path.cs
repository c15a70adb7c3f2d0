/*
 * Holds the ordered waypoints that CarController reads. In the editor it draws a line from each
 * waypoint back to the one before it, with a small wire sphere at each.
 */
using System;
using UnityEngine;

[Serializable]
public class Path : MonoBehaviour
{
    public GameObject[] paths;

    public Color rayColor;

    public Path()
    {
        rayColor = Color.white;
    }

    public virtual void OnDrawGizmos()
    {
        Gizmos.color = rayColor;
        for (int i = 0; i < paths.Length; i = i + 1)
        {
            Vector3 position = paths[i].transform.position;
            // The first waypoint has no previous point, so it gets no line or sphere.
            if (i > 0)
            {
                Vector3 previousPosition = paths[i - 1].transform.position;
                Gizmos.DrawLine(previousPosition, position);
                Gizmos.DrawWireSphere(position, 0.3f);
            }
        }
    }
}
