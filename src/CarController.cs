/*
 * Drives the player car. Each physics step, FixedUpdate reads keyboard keys or, on Android, touch
 * zones into 0/1 flags, and game modes 2 to 5 force full throttle. It then runs Control for torque
 * and steering, HandBrake for front brakes and rear slip, and ReRolling to right a tipped car.
 * Each frame, Update spins and places the wheel meshes, sets engine pitch from speed bands and
 * tracks direction along the Path waypoints to raise a wrong-way flag. OnGUI draws the
 * speedometer, collisions spawn sparks and sounds, and goal triggers count laps.
 */
using System;
using UnityEngine;

[Serializable]
public class CarController : MonoBehaviour
{
    /// <summary>
    /// Screen size is cached in Start; touch zones and label positions are computed from these
    /// values with integer division.
    /// </summary>
    private int sw;

    private int sh;

    /// <summary>
    /// Input flags are rebuilt every FixedUpdate, and 1 means held.
    /// </summary>
    private int Rp;

    private int Lp;

    /// <summary>
    /// The accelerate flag is public because Skidding reads it to detect wheelspin.
    /// </summary>
    public int Sp;

    private int Bp;

    private int HBp;

    public WheelCollider WheelFL;

    public WheelCollider WheelFR;

    public WheelCollider WheelRL;

    public WheelCollider WheelRR;

    public Transform WheelFLTrans;

    public Transform WheelFRTrans;

    public Transform WheelRLTrans;

    public Transform WheelRRTrans;

    public Transform bodyUndeTr;

    /// <summary>
    /// The front wheel angle goes from lowSpeedSteerAngel at rest to highSpeedSteerAngel once body
    /// speed reaches lowestSteerAtSpeed.
    /// </summary>
    public float lowestSteerAtSpeed;

    public float lowSpeedSteerAngel;

    public float highSpeedSteerAngel;

    /// <summary>
    /// This brake torque goes to the rear wheels when neither accelerate nor brake is held, so the
    /// car coasts down.
    /// </summary>
    public float decelerationSpeed;

    public float maxTorque;

    /// <summary>
    /// Rounded speed worked out from the rear-left wheel's rpm; it is negative when the car rolls
    /// backwards.
    /// </summary>
    public float currentSpeed;

    public float topSpeed;

    public float maxReverseSpeed;

    /// <summary>
    /// Control reads the value left by the previous step's HandBrake, because HandBrake runs after
    /// it.
    /// </summary>
    private bool braked;

    public float maxBrakeTorque;

    /// <summary>
    /// Rear stiffness values captured by SetValues and restored whenever the handbrake is released.
    /// </summary>
    private float mySidewayFriction;

    private float myForwardFriction;

    private float slipSidewayFriction;

    private float slipForwardFriction;

    /// <summary>
    /// Speed thresholds read in order by EngineSound, which picks the first entry above the current
    /// speed.
    /// </summary>
    public int[] gearRatio;

    public Texture2D speedoMeterDial;

    public Texture2D speedoMeterPointer;

    public GameObject spark;

    public GameObject crashSound;

    /// <summary>
    /// Seconds the car has stayed tilted past the ReRolling limits.
    /// </summary>
    private float timerRolling;

    /// <summary>
    /// Waypoints in driving order; if left empty, RunJudging fills them from the Path-tagged object
    /// on its first call.
    /// </summary>
    public GameObject[] path;

    /// <summary>
    /// Previous step's distance and target index, which RunJudging compares to tell approach from
    /// retreat.
    /// </summary>
    private float beforeDistance;

    public float currentDistance;

    private float beforePath;

    public int currentPath;

    /// <summary>
    /// True while the car was last seen getting closer to its next waypoint.
    /// </summary>
    public bool runJudg;

    private bool wrongWayON;

    private float wrongWayTimer;

    /// <summary>
    /// Net count of goal-line crossings; only the goal triggers change it.
    /// </summary>
    public int Laps;

    /// <summary>
    /// Set while the car is inside the trigger named goalBefore; only then do goalAfter crossings
    /// change Laps.
    /// </summary>
    private bool goalBeforeStay;

    public GameObject GameControllerObj;

    public GUIStyle labelStyle1;

    public CarController()
    {
        // Defaults; values set in the inspector replace them.
        lowestSteerAtSpeed = 50;
        lowSpeedSteerAngel = 10;
        highSpeedSteerAngel = 1;
        decelerationSpeed = 40;
        maxTorque = 30;
        topSpeed = 150;
        maxReverseSpeed = 50;
        maxBrakeTorque = 50;
    }

    public virtual void Start()
    {
        sw = Screen.width;
        sh = Screen.height;
        // Font size scales with screen height against a 480 pixel base: sh 960 gives 55*960/480 =
        // 110.
        labelStyle1.fontSize = 55 * sh / 480;
        // centerOfMass returns a copy, so each axis is edited on a local copy and written back,
        // first y to -1.03, then z to 0.5.
        Vector3 centerOfMass = rigidbody.centerOfMass;
        centerOfMass.y = -1.03f;
        rigidbody.centerOfMass = centerOfMass;
        centerOfMass = rigidbody.centerOfMass;
        centerOfMass.z = 0.5f;
        rigidbody.centerOfMass = centerOfMass;
        // Must run before the first HandBrake call, which restores these stored stiffness values
        // on release.
        SetValues();
        GameControllerObj = GameObject.Find("GameController");
    }

    public virtual void SetValues()
    {
        myForwardFriction = WheelRR.forwardFriction.stiffness;
        mySidewayFriction = WheelRR.sidewaysFriction.stiffness;
        // Low stiffness used on the rear wheels while the handbrake slides the car above 1 m/s.
        slipForwardFriction = 0.04f;
        slipSidewayFriction = 0.08f;
    }

    public virtual void FixedUpdate()
    {
        // Desktop builds use the arrow keys to steer, z to accelerate, x to brake or reverse and c
        // for the handbrake.
        if (!SystemInfo.operatingSystem.Contains("Android"))
        {
            if (Input.GetKey("right"))
            {
                Rp = 1;
            }
            else
            {
                Rp = 0;
            }
            if (Input.GetKey("left"))
            {
                Lp = 1;
            }
            else
            {
                Lp = 0;
            }
            if (Input.GetKey("z"))
            {
                Sp = 1;
            }
            else
            {
                Sp = 0;
            }
            if (Input.GetKey("x"))
            {
                Bp = 1;
            }
            else
            {
                Bp = 0;
            }
            if (Input.GetKey("c"))
            {
                HBp = 1;
            }
            else
            {
                HBp = 0;
            }
        }
        else
        {
            // All flags clear each step, then any touch inside a zone sets its flag, so several
            // fingers can hold several zones. Touch y grows upward, so these zones lie in the
            // bottom quarter: at sw 900, left is x < 150 and right is 150 < x < 300.
            Lp = 0;
            Rp = 0;
            Sp = 0;
            Bp = 0;
            HBp = 0;
            for (int i = 0; i < Input.touchCount; i = i + 1)
            {
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(i).position.x < sw / 6)
                    {
                        if (Input.GetTouch(i).position.y < sh / 4)
                        {
                            Lp = 1;
                        }
                    }
                }
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(i).position.x > sw / 6)
                    {
                        if (Input.GetTouch(i).position.x < sw * 2 / 6)
                        {
                            if (Input.GetTouch(i).position.y < sh / 4)
                            {
                                Rp = 1;
                            }
                        }
                    }
                }
                // Accelerate is the rightmost sixth of the bottom quarter, brake or reverse is the
                // quarter just above it, and handbrake is the sixth left of accelerate.
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(i).position.x > sw * 5 / 6)
                    {
                        if (Input.GetTouch(i).position.y < sh / 4)
                        {
                            Sp = 1;
                        }
                    }
                }
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(i).position.x > sw * 5 / 6)
                    {
                        if (Input.GetTouch(i).position.y < sh * 2 / 4)
                        {
                            if (Input.GetTouch(i).position.y > sh / 4)
                            {
                                Bp = 1;
                            }
                        }
                    }
                }
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(i).position.x > sw * 4 / 6)
                    {
                        if (Input.GetTouch(i).position.x < sw * 5 / 6)
                        {
                            if (Input.GetTouch(i).position.y < sh / 4)
                            {
                                HBp = 1;
                            }
                        }
                    }
                }
            }
        }
        // Modes 2 to 5 replace all input with throttle only, so steering and braking by the player
        // have no effect there.
        int gameMode = ((GameController)GameControllerObj.transform.root.GetComponent(typeof(GameController))).gameMode;
        switch (gameMode)
        {
            case 2:
            case 3:
            case 4:
            case 5:
            {
                Lp = 0;
                Rp = 0;
                Sp = 1;
                Bp = 0;
                HBp = 0;
                break;
            }
        }
        // HandBrake runs after Control so that a held handbrake clears the rear motor torque
        // Control has just set.
        Control();
        HandBrake();
        ReRolling();
    }

    public virtual void Update()
    {
        // Wheel meshes spin by rpm turned into degrees for this frame: 120 rpm is 720 degrees per
        // second.
        WheelFLTrans.Rotate(WheelFL.rpm / 60 * 360 * Time.deltaTime, 0, 0);
        WheelFRTrans.Rotate(WheelFR.rpm / 60 * 360 * Time.deltaTime, 0, 0);
        WheelRLTrans.Rotate(WheelRL.rpm / 60 * 360 * Time.deltaTime, 0, 0);
        WheelRRTrans.Rotate(WheelRR.rpm / 60 * 360 * Time.deltaTime, 0, 0);
        Vector3 localEulerAngles = WheelFLTrans.localEulerAngles;
        // The front meshes turn to the collider's steer angle, minus their own z angle.
        localEulerAngles.y = WheelFL.steerAngle - WheelFLTrans.localEulerAngles.z;
        WheelFLTrans.localEulerAngles = localEulerAngles;
        localEulerAngles = WheelFRTrans.localEulerAngles;
        localEulerAngles.y = WheelFR.steerAngle - WheelFRTrans.localEulerAngles.z;
        WheelFRTrans.localEulerAngles = localEulerAngles;
        WheelPosition();
        EngineSound();
        RunJudging();
    }

    public virtual void Control()
    {
        // Speed from the rear-left wheel's radius and rpm: a radius of 0.4 at 500 rpm gives
        // 6*0.4*500*60/1000 = 72, which is then rounded.
        currentSpeed = 6 * WheelRL.radius * WheelRL.rpm * 60 / 1000;
        currentSpeed = Mathf.Round(currentSpeed);
        // Torque is applied only inside the speed window and only when not braked; outside it,
        // torque drops to 0. Bp is checked after Sp, so holding both gives reverse torque.
        if (currentSpeed < topSpeed && -maxReverseSpeed < currentSpeed && !braked)
        {
            if (Sp == 1)
            {
                WheelRL.motorTorque = maxTorque;
                WheelRR.motorTorque = maxTorque;
            }
            if (Bp == 1)
            {
                WheelRL.motorTorque = -maxTorque;
                WheelRR.motorTorque = -maxTorque;
            }
        }
        else
        {
            WheelRL.motorTorque = 0;
            WheelRR.motorTorque = 0;
        }
        // Coast braking applies when neither pedal is held; pressing either one releases it.
        if (Sp == 0 && Bp == 0)
        {
            WheelRL.brakeTorque = decelerationSpeed;
            WheelRR.brakeTorque = decelerationSpeed;
        }
        else
        {
            WheelRL.brakeTorque = 0;
            WheelRR.brakeTorque = 0;
        }
        // Mathf.Lerp clamps the ratio to 0..1. With the defaults, 25 m/s gives a ratio of 0.5 and
        // a 5.5 degree angle, and 50 m/s or more gives 1 degree.
        float speedRatio = rigidbody.velocity.magnitude / lowestSteerAtSpeed;
        float steerAngle = Mathf.Lerp(lowSpeedSteerAngel, highSpeedSteerAngel, speedRatio);
        // Right wins over left; with neither held, the wheels straighten.
        if (Rp == 1)
        {
            steerAngle = steerAngle * 1;
        }
        else
        {
            if (Lp == 1)
            {
                steerAngle = steerAngle * -1;
            }
            else
            {
                steerAngle = 0;
            }
        }
        WheelFL.steerAngle = steerAngle;
        WheelFR.steerAngle = steerAngle;
    }

    public virtual void WheelPosition()
    {
        // Each mesh sits one radius above the ground point hit by a ray cast down the collider's
        // own down axis. If nothing is hit within radius plus suspension distance, the mesh sits
        // at full suspension drop.
        RaycastHit raycastHit = default(RaycastHit);
        Vector3 point = default(Vector3);
        if (Physics.Raycast(WheelFL.transform.position, -WheelFL.transform.up, out raycastHit, WheelFL.radius + WheelFL.suspensionDistance))
        {
            point = raycastHit.point + WheelFL.transform.up * WheelFL.radius;
        }
        else
        {
            point = WheelFL.transform.position - WheelFL.transform.up * WheelFL.suspensionDistance;
        }
        WheelFLTrans.transform.position = point;
        if (Physics.Raycast(WheelFR.transform.position, -WheelFR.transform.up, out raycastHit, WheelFR.radius + WheelFR.suspensionDistance))
        {
            point = raycastHit.point + WheelFR.transform.up * WheelFR.radius;
        }
        else
        {
            point = WheelFR.transform.position - WheelFR.transform.up * WheelFR.suspensionDistance;
        }
        WheelFRTrans.transform.position = point;
        if (Physics.Raycast(WheelRL.transform.position, -WheelRL.transform.up, out raycastHit, WheelRL.radius + WheelRL.suspensionDistance))
        {
            point = raycastHit.point + WheelRL.transform.up * WheelRL.radius;
        }
        else
        {
            point = WheelRL.transform.position - WheelRL.transform.up * WheelRL.suspensionDistance;
        }
        WheelRLTrans.transform.position = point;
        if (Physics.Raycast(WheelRR.transform.position, -WheelRR.transform.up, out raycastHit, WheelRR.radius + WheelRR.suspensionDistance))
        {
            point = raycastHit.point + WheelRR.transform.up * WheelRR.radius;
        }
        else
        {
            point = WheelRR.transform.position - WheelRR.transform.up * WheelRR.suspensionDistance;
        }
        WheelRRTrans.transform.position = point;
        // bodyUndeTr receives the last computed point, which is the rear-right wheel's.
        bodyUndeTr.transform.position = point;
    }

    public virtual void HandBrake()
    {
        if (HBp == 1)
        {
            braked = true;
        }
        else
        {
            braked = false;
        }
        if (braked)
        {
            WheelFL.brakeTorque = maxBrakeTorque;
            WheelFR.brakeTorque = maxBrakeTorque;
            WheelRL.motorTorque = 0;
            WheelRR.motorTorque = 0;
            // Above 1 m/s the rear stiffness drops to the slip values; below that it is set to 1.
            if (rigidbody.velocity.magnitude > 1)
            {
                SetSlip(slipForwardFriction, slipSidewayFriction);
            }
            else
            {
                SetSlip(1, 1);
            }
        }
        else
        {
            WheelFL.brakeTorque = 0;
            WheelFR.brakeTorque = 0;
            SetSlip(myForwardFriction, mySidewayFriction);
        }
    }

    public virtual void SetSlip(float currentForwardFriction, float currentSidewayFriction)
    {
        // WheelFrictionCurve is a struct, so each curve is copied, edited and assigned back; only
        // the rear wheels change.
        WheelFrictionCurve forwardFriction = WheelRR.forwardFriction;
        forwardFriction.stiffness = currentForwardFriction;
        WheelRR.forwardFriction = forwardFriction;
        forwardFriction = WheelRL.forwardFriction;
        forwardFriction.stiffness = currentForwardFriction;
        WheelRL.forwardFriction = forwardFriction;
        WheelFrictionCurve sidewaysFriction = WheelRR.sidewaysFriction;
        sidewaysFriction.stiffness = currentSidewayFriction;
        WheelRR.sidewaysFriction = sidewaysFriction;
        sidewaysFriction = WheelRL.sidewaysFriction;
        sidewaysFriction.stiffness = currentSidewayFriction;
        WheelRL.sidewaysFriction = sidewaysFriction;
    }

    public virtual void EngineSound()
    {
        // Finds the first threshold above the speed, and pitch rises from 1 across that band. With
        // thresholds 20, 40, 60 and a speed of 30, n is 1, the band is 20 to 40 and pitch is 1.5.
        int n = 0;
        while (n < gearRatio.Length)
        {
            if (gearRatio[n] > currentSpeed)
            {
                break;
            }
            n = n + 1;
        }
        float lowerSpeed = 0;
        if (n != 0)
        {
            lowerSpeed = gearRatio[n - 1];
        }
        else
        {
            lowerSpeed = 0;
        }
        float upperSpeed = gearRatio[n];
        audio.pitch = (Mathf.Abs(currentSpeed) - lowerSpeed) / (upperSpeed - lowerSpeed) + 1;
    }

    public virtual void OnGUI()
    {
        // The warning shows only while wrongWayON is set and speed is above 2.
        if (wrongWayON && currentSpeed > 2)
        {
            GUI.Label(new Rect(sw * 1 / 2, sh * 1 / 2, 0, 0), "Wrong Way", labelStyle1);
        }
        GUI.DrawTexture(new Rect(0, 0, Screen.width / 5, Screen.width / 10), speedoMeterDial);
        // Maps speed onto 0..180 degrees over a 0..240 scale, clamped by Lerp: 120 gives 90
        // degrees. Reverse speed uses its magnitude.
        float dialFraction = currentSpeed / 240;
        float pointerAngle;
        if (currentSpeed >= 0)
        {
            pointerAngle = Mathf.Lerp(0, 180, dialFraction);
        }
        else
        {
            pointerAngle = Mathf.Lerp(0, 180, -dialFraction);
        }
        // The rotation changes the GUI matrix, so the pointer drawn next turns around the bottom
        // centre of the w/5 by w/10 dial.
        GUIUtility.RotateAroundPivot(pointerAngle, new Vector2(Screen.width / 10, Screen.width / 10));
        GUI.DrawTexture(new Rect(0, 0, Screen.width / 5, Screen.width / 5), speedoMeterPointer);
    }

    public virtual void OnCollisionEnter(Collision other)
    {
        // A spark and a crash sound spawn at every contact point unless the other object is tagged
        // jimen or Terrain, or is this car.
        if (other.transform.tag != "jimen")
        {
            if (other.transform.tag != "Terrain")
            {
                if (other.transform != transform)
                {
                    if (other.contacts.Length != 0)
                    {
                        int i = 0;
                        while (i < other.contacts.Length)
                        {
                            Instantiate(spark, other.contacts[i].point, Quaternion.identity);
                            Instantiate(crashSound, other.contacts[i].point, Quaternion.identity);
                            i = i + 1;
                        }
                    }
                }
            }
        }
        // The same tags are exempt here. Any other hit freezes vertical position until a collision
        // exits, when OnCollisionExit clears all constraints.
        if (other.transform.tag != "jimen")
        {
            if (other.transform.tag != "Terrain")
            {
                rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
            }
        }
    }

    public virtual void OnCollisionExit(Collision other)
    {
        rigidbody.constraints = RigidbodyConstraints.None;
    }

    public virtual void ReRolling()
    {
        bool rolled;
        // Euler angles run 0..360, so this catches more than 15 degrees of roll or 30 of pitch in
        // either direction.
        if ((15 < transform.localEulerAngles.z && transform.localEulerAngles.z < 345) || (30 < transform.localEulerAngles.x && transform.localEulerAngles.x < 330))
        {
            rolled = true;
        }
        else
        {
            rolled = false;
        }
        if (!rolled)
        {
            timerRolling = 0;
        }
        else
        {
            timerRolling = timerRolling + Time.deltaTime;
        }
        // After 5 s tilted, roll and pitch are zeroed. The timer stays above 5 and resets only
        // once a later check finds the car upright.
        if (5 < timerRolling)
        {
            Vector3 localEulerAngles = transform.localEulerAngles;
            localEulerAngles.z = 0;
            transform.localEulerAngles = localEulerAngles;
            localEulerAngles = transform.localEulerAngles;
            localEulerAngles.x = 0;
            transform.localEulerAngles = localEulerAngles;
        }
    }

    public virtual void RunJudging()
    {
        if (path.Length == 0)
        {
            path = ((Path)GameObject.FindGameObjectWithTag("Path").transform.root.GetComponent(typeof(Path))).paths;
        }
        // Finds the nearest waypoint closer than 1000 units; if none is that close, index 0 is
        // used.
        float nearestDistance = 1000;
        int nearest = 0;
        for (int i = 0; i < path.Length; i = i + 1)
        {
            float distance = Vector3.Distance(path[i].transform.position, transform.position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = i;
            }
        }
        // The target is the waypoint after the nearest, wrapping from the last one back to 0.
        int target = 0;
        if (nearest == path.Length - 1)
        {
            target = 0;
        }
        else
        {
            target = nearest + 1;
        }
        currentPath = target;
        // Direction is judged only when the target matches last step's. A growing distance means
        // wrong way, a shrinking one means right way, and an equal one keeps the old verdict.
        if (currentPath == beforePath)
        {
            currentDistance = Vector3.Distance(path[target].transform.position, transform.position);
            if (beforeDistance < currentDistance)
            {
                runJudg = false;
            }
            else
            {
                if (beforeDistance > currentDistance)
                {
                    runJudg = true;
                }
            }
        }
        beforeDistance = currentDistance;
        beforePath = currentPath;
        // Wrong way must last more than 0.3 s in a row before the warning shows.
        if (!runJudg)
        {
            wrongWayTimer = wrongWayTimer + Time.deltaTime;
        }
        else
        {
            wrongWayTimer = 0;
        }
        if (0.3f < wrongWayTimer)
        {
            wrongWayON = true;
        }
        else
        {
            wrongWayON = false;
        }
    }

    public virtual void OnTriggerStay(Collider other)
    {
        if (other.gameObject.name == "goalBefore")
        {
            goalBeforeStay = true;
        }
    }

    /// <summary>
    /// Leaving goalAfter while goalBefore is still occupied subtracts a lap, the reverse of the
    /// increment in OnTriggerEnter.
    /// </summary>
    public virtual void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "goalBefore")
        {
            goalBeforeStay = false;
        }
        if (other.gameObject.name == "goalAfter")
        {
            if (goalBeforeStay)
            {
                Laps = Laps - 1;
            }
        }
    }

    /// <summary>
    /// Entering goalAfter adds a lap only while the car is inside goalBefore.
    /// </summary>
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "goalAfter")
        {
            if (goalBeforeStay)
            {
                Laps = Laps + 1;
            }
        }
    }
}
