/*
 * Runs on a wheel with a WheelCollider and shows skid effects. Each frame it reads sideways slip
 * from the ground hit. When slip reaches skidAt, or a rear wheel turns under 300 rpm on the ground
 * while the car's accelerate flag is set, it shows the skid renderer and emits smoke, playing
 * audio once as the skid starts. Otherwise it hides them and stops the audio.
 */
using System;
using UnityEngine;

[Serializable]
public class Skidding : MonoBehaviour
{
    private float currentFrictionValue;

    public float skidAt;

    private bool skidON;

    public GameObject SkidObj;

    public GameObject skidSmoke;

    public float smokeDepth;

    public bool rearWheel;

    public GameObject CarObj;

    private bool audioIN;

    public Skidding()
    {
        skidAt = 1.5f;
        smokeDepth = 0.4f;
    }

    public virtual void Start()
    {
        // The smoke sits smokeDepth below the wheel.
        skidSmoke.transform.position = transform.position;
        Vector3 position = skidSmoke.transform.position;
        position.y = skidSmoke.transform.position.y - smokeDepth;
        skidSmoke.transform.position = position;
        SkidObj.renderer.enabled = false;
        // Whether audio is used is fixed at Start, from whether the AudioSource was enabled then.
        if (SkidObj.GetComponent<AudioSource>().enabled)
        {
            audioIN = true;
        }
        else
        {
            audioIN = false;
        }
    }

    public virtual void Update()
    {
        WheelHit wheelHit = default(WheelHit);
        ((WheelCollider)transform.GetComponent(typeof(WheelCollider))).GetGroundHit(out wheelHit);
        currentFrictionValue = Mathf.Abs(wheelHit.sidewaysSlip);
        float rpm = ((WheelCollider)transform.GetComponent(typeof(WheelCollider))).rpm;
        if (skidAt <= currentFrictionValue || (rpm < 300 && ((CarController)CarObj.transform.root.GetComponent(typeof(CarController))).Sp == 1 && rearWheel && wheelHit.collider))
        {
            // skidON makes Play fire only when a skid begins, not on every frame of it.
            if (!skidON)
            {
                if (audioIN)
                {
                    SkidObj.audio.Play();
                }
                skidON = true;
            }
            SkidObj.renderer.enabled = true;
            skidSmoke.particleEmitter.emit = true;
        }
        else
        {
            SkidObj.renderer.enabled = false;
            if (audioIN)
            {
                SkidObj.audio.Stop();
            }
            skidON = false;
            skidSmoke.particleEmitter.emit = false;
        }
    }
}
