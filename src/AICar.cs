using System;
using UnityEngine;

[Serializable]
public class AICar : MonoBehaviour
{
    public float currentSpeed;

    public bool inSector;

    public bool isBreaking;

    public WheelCollider wheelRL;

    public WheelCollider wheelRR;

    public virtual void FixedUpdate()
    {
        // Worked out of the rear-left wheel as CarController.Control does, so that a braking
        // sector reads a live speed.
        currentSpeed = 6 * wheelRL.radius * wheelRL.rpm * 60 / 1000;
        currentSpeed = Mathf.Round(currentSpeed);
    }
}
