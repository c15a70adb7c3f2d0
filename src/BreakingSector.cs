/*
 * Slows AI cars inside a trigger zone. Each physics step, an overlapping collider tagged AI has
 * its root AICar checked. At or above minCarSpeed, the car's rear motor torque is cut and
 * maxBreakTorque braking is applied; below that speed its rear brakes are released. Leaving the
 * zone clears the braking and both flags.
 */
using System;
using UnityEngine;

[Serializable]
public class BreakingSector : MonoBehaviour
{
    public float maxBreakTorque;

    public float minCarSpeed;

    public virtual void OnTriggerStay(Collider other)
    {
        if (other.tag == "AI")
        {
            // AICar is looked up on the collider's root object, so a hit on any child collider of
            // the car counts.
            float currentSpeed = ((AICar)other.transform.root.GetComponent(typeof(AICar))).currentSpeed;
            if (currentSpeed >= minCarSpeed)
            {
                ((AICar)other.transform.root.GetComponent(typeof(AICar))).inSector = true;
                ((AICar)other.transform.root.GetComponent(typeof(AICar))).wheelRL.motorTorque = 0;
                ((AICar)other.transform.root.GetComponent(typeof(AICar))).wheelRR.motorTorque = 0;
                ((AICar)other.transform.root.GetComponent(typeof(AICar))).wheelRL.brakeTorque = maxBreakTorque;
                ((AICar)other.transform.root.GetComponent(typeof(AICar))).wheelRR.brakeTorque = maxBreakTorque;
            }
            else
            {
                ((AICar)other.transform.root.GetComponent(typeof(AICar))).inSector = false;
                ((AICar)other.transform.root.GetComponent(typeof(AICar))).wheelRL.brakeTorque = 0;
                ((AICar)other.transform.root.GetComponent(typeof(AICar))).wheelRR.brakeTorque = 0;
            }
            ((AICar)other.transform.root.GetComponent(typeof(AICar))).isBreaking = true;
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.tag == "AI")
        {
            ((AICar)other.transform.root.GetComponent(typeof(AICar))).inSector = false;
            ((AICar)other.transform.root.GetComponent(typeof(AICar))).wheelRL.brakeTorque = 0;
            ((AICar)other.transform.root.GetComponent(typeof(AICar))).wheelRR.brakeTorque = 0;
            ((AICar)other.transform.root.GetComponent(typeof(AICar))).isBreaking = false;
        }
    }
}
