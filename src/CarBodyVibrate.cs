/*
 * Bobs the body's local height each physics step around a fixed base height, by plus or minus
 * 0.02, following a sine of time times 30.
 */
using System;
using UnityEngine;

[Serializable]
public class CarBodyVibrate : MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void FixedUpdate()
    {
        Vector3 localPosition = transform.localPosition;
        localPosition.y = 0.8653848f + Mathf.Sin(Time.time * 30) * 0.02f;
        transform.localPosition = localPosition;
    }
}
