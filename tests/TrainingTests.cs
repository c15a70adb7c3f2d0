/*
 * Plays the Training scene one engine frame at a time and checks what the car, the rival AI car,
 * the braking sector and the path do. Each helper sets input, wheel state or transforms by hand,
 * steps one or more frames, then reads back torques, angles, GUI draws, gizmos or spawned clones.
 * Trigger and collision messages are sent directly with Host.Send instead of coming from physics.
 * Every test starts from the fresh scene loaded by the base constructor.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrainingTests : SceneTest
{
    /// <summary>
    /// The player's car from the freshly loaded scene, which every test drives and inspects.
    /// </summary>
    readonly CarController car;

    public TrainingTests() : base("Training") => car = Find<CarController>("Car");

    /// <summary>
    /// Replaces the whole key set, so keys from an earlier Hold are released, and steps exactly one
    /// frame; Hold() with no keys means nothing is pressed.
    /// </summary>
    void Hold(params string[] keys)
    {
        Input.keys.Clear();
        Input.keys.UnionWith(keys);
        Host.Frame();
    }

    /// <summary>
    /// Sets a single touch in place of any earlier one and steps a frame; positions are in the 800
    /// by 480 screen the base constructor sets.
    /// </summary>
    void Touch(float x, float y)
    {
        Input.touches.Clear();
        Input.touches.Add(new Touch { position = new Vector2(x, y) });
        Host.Frame();
    }

    // The rear-left wheel's rpm that the car reads as this speed (radius 0.4).
    void Speed(float speed) => car.WheelRL.rpm = speed / 0.144f;

    (float, float) Rear(System.Func<WheelCollider, float> of) => (of(car.WheelRL), of(car.WheelRR));

    [Fact]
    public void HoldingZDrivesTheRearWheelsAndNoKeyBrakesThem()
    {
        Hold("z");
        // Z gives full drive torque to both rear wheels with no brake; releasing every key swaps
        // that for decelerationSpeed as brake torque.
        Assert.Equal((car.maxTorque, car.maxTorque), Rear(w => w.motorTorque));
        Assert.Equal((0f, 0f), Rear(w => w.brakeTorque));
        Hold();
        Assert.Equal((car.decelerationSpeed, car.decelerationSpeed), Rear(w => w.brakeTorque));
    }

    [Fact]
    public void ReverseWinsAndNoDriveTorquePastTheSpeedLimits()
    {
        // With z and x both held, reverse wins and the rear torque is negated.
        Hold("z", "x");
        Assert.Equal((-car.maxTorque, -car.maxTorque), Rear(w => w.motorTorque));
        // At a reading of 150 going forward, or -50 in reverse, the car applies no drive torque,
        // which is the speed limit the test name refers to.
        Speed(150);
        Hold("z");
        Assert.Equal((150f, 0f, 0f), (car.currentSpeed, car.WheelRL.motorTorque, car.WheelRR.motorTorque));
        Speed(-50);
        Hold("x");
        Assert.Equal((0f, 0f), Rear(w => w.motorTorque));
        // 100 rpm times 0.144 is 14.4, yet the car reports 14, so its speed reading drops the
        // fraction.
        car.WheelRL.rpm = 100;
        Hold();
        Assert.Equal(14, car.currentSpeed);
    }

    [Fact]
    public void SteeringFadesWithSpeedAndRightWins()
    {
        // At rest a full left lock is -10 degrees on both front wheels.
        Hold("left");
        Assert.Equal((-10f, -10f), (car.WheelFL.steerAngle, car.WheelFR.steerAngle));
        car.rigidbody.velocity = new Vector3(0, 0, 25);
        // With left and right both held, right wins. The angle fades with speed: 10 degrees at
        // rest, 5.5 at 25 and 1 at 80.
        Hold("left", "right");
        Assert.Equal(5.5f, car.WheelFR.steerAngle, 4);
        car.rigidbody.velocity = new Vector3(0, 0, 80);
        Hold("right");
        Assert.Equal(1, car.WheelFL.steerAngle);
        // With no key held the front wheels straighten to 0.
        Hold();
        Assert.Equal(0, car.WheelFL.steerAngle);
    }

    [Fact]
    public void TouchZonesDriveOnAndroid()
    {
        // An Android operating system string switches the car from keys to screen zones.
        SystemInfo.operatingSystem = "Android OS 4.4.2";
        // On the 800 by 480 screen, a touch at (750, 50) drives and one at (750, 180) reverses.
        // Touches at x 50 and 200 steer left and right. A touch at (600, 50) puts maxBrakeTorque
        // on the front wheels.
        Touch(750, 50);
        Assert.Equal((car.maxTorque, car.maxTorque), Rear(w => w.motorTorque));
        Touch(50, 50);
        Assert.Equal(-10, car.WheelFL.steerAngle);
        Touch(200, 50);
        Assert.Equal(10, car.WheelFL.steerAngle);
        Touch(750, 180);
        Assert.Equal((-car.maxTorque, -car.maxTorque), Rear(w => w.motorTorque));
        Touch(600, 50);
        Assert.Equal(car.maxBrakeTorque, car.WheelFL.brakeTorque);
    }

    [Fact]
    public void ATouchOnABoundaryOrNoTouchDrivesNothing()
    {
        SystemInfo.operatingSystem = "Android OS 4.4.2";
        // Per the test name, x 133 and y 120 lie on zone boundaries, and a touch on a boundary
        // steers nothing.
        Touch(133, 50);
        Assert.Equal(0, car.WheelFL.steerAngle);
        Touch(50, 120);
        Assert.Equal(0, car.WheelFL.steerAngle);
        // Holding z with no touch on Android still leaves the car braking at decelerationSpeed, so
        // the keyboard is ignored there.
        Input.touches.Clear();
        Input.keys.Add("z");
        Host.Frame();
        Assert.Equal((car.decelerationSpeed, car.decelerationSpeed), Rear(w => w.brakeTorque));
    }

    [Fact]
    public void GameModesTwoToFiveForceFullThrottleAndModeOneKeepsInput()
    {
        var game = Find<GameController>("GameController");
        Hold("x");
        Assert.Equal(-car.maxTorque, car.WheelRL.motorTorque);
        // In mode 5, x, left and c are all overridden: full forward torque, no steering and no
        // front brake.
        game.gameMode = 5;
        Hold("x", "left", "c");
        Assert.Equal((car.maxTorque, 0f, 0f), (car.WheelRL.motorTorque, car.WheelFL.steerAngle, car.WheelFL.brakeTorque));
    }

    [Fact]
    public void HandbrakeLocksTheFrontAndLoosensTheRearUntilReleased()
    {
        // Only WheelRR starts with stiffness 2, yet after release both rear wheels return to 2, so
        // the restored grip comes from that wheel's curve.
        car.WheelRR.forwardFriction = new WheelFrictionCurve { stiffness = 2 };
        car.rigidbody.velocity = new Vector3(0, 0, 5);
        // At 5 units a second the handbrake holds the front wheels at maxBrakeTorque and cuts rear
        // drive even with z held. It drops rear grip to 0.04 forward and 0.08 sideways.
        Hold("z", "c");
        Assert.Equal((car.maxBrakeTorque, car.maxBrakeTorque), (car.WheelFL.brakeTorque, car.WheelFR.brakeTorque));
        Assert.Equal((0f, 0f), Rear(w => w.motorTorque));
        Assert.Equal((0.04f, 0.04f), Rear(w => w.forwardFriction.stiffness));
        Assert.Equal((0.08f, 0.08f), Rear(w => w.sidewaysFriction.stiffness));
        Hold();
        Assert.Equal(0, car.WheelFL.brakeTorque);
        Assert.Equal((2f, 2f), Rear(w => w.forwardFriction.stiffness));
        Assert.Equal((1f, 1f), Rear(w => w.sidewaysFriction.stiffness));
    }

    [Fact]
    public void HandbrakeNearStandstillKeepsFullGrip()
    {
        // At 0.5 units a second the handbrake leaves rear grip at 1.
        car.rigidbody.velocity = new Vector3(0, 0, 0.5f);
        Hold("c");
        Assert.Equal((1f, 1f), Rear(w => w.forwardFriction.stiffness));
        Assert.Equal((1f, 1f), Rear(w => w.sidewaysFriction.stiffness));
    }

    [Fact]
    public void WheelMeshesSpinSteerAndSitOnTheGroundAndTheBodyVibrates()
    {
        // After one frame at 120 rpm the mesh's x angle is 14.4, and the left lock shows as 350,
        // that is -10, around y.
        car.WheelFL.rpm = 120;
        Hold("left");
        var mesh = car.WheelFLTrans;
        Near(new Vector3(14.4f, 350, 0), mesh.localEulerAngles);
        Assert.Equal(0.4f, mesh.position.y, 4);
        Assert.Equal(car.WheelRRTrans.position.z, car.bodyUndeTr.position.z);
        // The body's height is 0.8653848 plus a vibration of 0.02 times the sine of 30 times the
        // time.
        Assert.Equal(0.8653848f + 0.02f * Mathf.Sin(30 * Time.time), GameObject.Find("body").transform.localPosition.y, 5);

        // Raising the car by 5 lifts the mesh from 0.4 to 4.8, so the mesh follows the car rather
        // than keeping its old height.
        car.transform.position = new Vector3(0, 5, 0);
        Host.Frame();
        Assert.Equal(4.8f, mesh.position.y, 4);
    }

    [Fact]
    public void EnginePitchRunsOneToTwoAcrossEachGear()
    {
        // A speed of 60 gives a pitch of 1.5, halfway through the one-to-two range within a gear.
        Speed(60);
        Hold("z");
        Assert.Equal(1.5f, car.audio.pitch, 4);
    }

    [Fact]
    public void SpeedometerTurnsWithSpeedAndWrongWayShowsAboveTwo()
    {
        // The pointer angle is three quarters of the speed: 120 gives 90 degrees, about a pivot at
        // (80, 80), while the dial itself stays at 0.
        Speed(120);
        Frames(20);
        var pointer = GUI.drawn.Single(d => d.texture == car.speedoMeterPointer);
        Assert.Equal((90f, 80f, 80f), (pointer.angle, pointer.pivot.x, pointer.pivot.y));
        Assert.Equal(0, GUI.drawn.Single(d => d.texture == car.speedoMeterDial).angle);
        Assert.Equal(55, car.labelStyle1.fontSize);
        Assert.Contains(GUI.drawn, d => d.text == "Wrong Way");
    }

    [Fact]
    public void SpeedometerClampsPastTwoFortyAndReadsReverseAsMagnitude()
    {
        // 245 clamps to 180 degrees, the angle for 240; -60 reads as 60 and gives 45.
        Speed(245);
        Host.Frame();
        Assert.Equal(180, GUI.drawn.Single(d => d.texture == car.speedoMeterPointer).angle);
        Speed(-60);
        Host.Frame();
        Assert.Equal(45, GUI.drawn.Single(d => d.texture == car.speedoMeterPointer).angle);
        // A speed of 2 is not above two, so the Wrong Way label is not drawn.
        Speed(2);
        Frames(20);
        Assert.DoesNotContain(GUI.drawn, d => d.text == "Wrong Way");
    }

    /// <summary>
    /// Moves the car by dz along z and steps a frame, once for each of the given number of frames.
    /// </summary>
    void Drive(float dz, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            car.transform.position += new Vector3(0, 0, dz);
            Host.Frame();
        }
    }

    /// <summary>
    /// Reads the car's wrongWayON field by name through Host.Field.
    /// </summary>
    bool WrongWay => (bool)Host.Field(car, "wrongWayON");

    [Fact]
    public void MovingAwayFromTheNextWaypointTurnsWrongWayOn()
    {
        // Backing away from the next waypoint at 0.2 a frame is not judged wrong way after 15
        // frames but is after 20. A single frame of moving toward it clears the judgement.
        Drive(-0.2f, 15);
        Assert.False(WrongWay);
        Drive(-0.2f, 5);
        Assert.True(WrongWay);
        Drive(0.2f, 1);
        Assert.False(WrongWay);
    }

    [Fact]
    public void EqualDistanceKeepsTheJudgementAndTheTargetWraps()
    {
        Drive(0.2f, 3);
        // Thirty frames without moving leave the distance equal, and the earlier verdict stands.
        Drive(0, 30);
        Assert.False(WrongWay);
        Assert.Equal(1, car.currentPath);
        // waypoint7 is the last of the eight path points, so reaching it wraps the target back to
        // 0.
        car.transform.position = GameObject.Find("waypoint7").transform.position;
        Host.Frame();
        Assert.Equal(0, car.currentPath);
    }

    [Fact]
    public void EnteringGoalAfterWhileInGoalBeforeCountsALap()
    {
        // A lap counts only when goalAfter is entered while the car stays in goalBefore.
        Host.Send(car.gameObject, "OnTriggerStay", Find<Collider>("goalBefore"));
        Host.Send(car.gameObject, "OnTriggerEnter", Find<Collider>("goalAfter"));
        Assert.Equal(1, car.Laps);
    }

    [Fact]
    public void ReversingBackThroughTheGoalTakesTheLapBackAndGoalAfterAloneCountsNothing()
    {
        var before = Find<Collider>("goalBefore");
        var after = Find<Collider>("goalAfter");
        Host.Send(car.gameObject, "OnTriggerStay", before);
        Host.Send(car.gameObject, "OnTriggerEnter", after);
        // Leaving goalAfter while still in goalBefore takes the lap back. Once the car has left
        // goalBefore, crossing goalAfter alone counts nothing.
        Host.Send(car.gameObject, "OnTriggerExit", after);
        Assert.Equal(0, car.Laps);
        Host.Send(car.gameObject, "OnTriggerExit", before);
        Host.Send(car.gameObject, "OnTriggerEnter", after);
        Host.Send(car.gameObject, "OnTriggerExit", after);
        Assert.Equal(0, car.Laps);
    }

    /// <summary>
    /// Builds a collision with the given object that has two contact points, (1, 0, 2) and (-1, 0,
    /// 2).
    /// </summary>
    static Collision Hit(GameObject other) => new Collision
    {
        transform = other.transform,
        contacts = new[] { new ContactPoint { point = new Vector3(1, 0, 2) }, new ContactPoint { point = new Vector3(-1, 0, 2) } }
    };

    [Fact]
    public void ACrashSparksAtEveryContactFreezesYAndTheEffectsCleanUp()
    {
        Host.Frame();
        var hit = Hit(GameObject.Find("rivalCar"));
        // One spark clone and one crashSound clone appear at each contact, and Y stays frozen
        // until OnCollisionExit.
        Host.Send(car.gameObject, "OnCollisionEnter", hit);
        Assert.Equal(RigidbodyConstraints.FreezePositionY, car.rigidbody.constraints);
        foreach (var effect in new[] { "spark", "crashSound" })
            Assert.Equal(hit.contacts.Select(c => c.point), Clones(effect).Select(g => g.transform.position));
        Host.Send(car.gameObject, "OnCollisionExit", hit);
        Assert.Equal(RigidbodyConstraints.None, car.rigidbody.constraints);
        // Both sparks are still present after 98 frames, and every spark and crashSound clone is
        // gone by frame 102.
        Frames(98);
        Assert.Equal(2, Clones("spark").Length);
        Frames(4);
        Assert.Empty(Clones("spark").Concat(Clones("crashSound")));
    }

    [Fact]
    public void AHitOnGroundOrTerrainSpawnsNothing()
    {
        // Hits on objects tagged jimen or Terrain spawn no sparks and leave the constraints at
        // None.
        foreach (var tag in new[] { "jimen", "Terrain" })
        {
            var ground = new GameObject(tag) { tag = tag };
            Host.Send(car.gameObject, "OnCollisionEnter", Hit(ground));
        }
        Assert.Empty(Clones("spark"));
        Assert.Equal(RigidbodyConstraints.None, car.rigidbody.constraints);
    }

    [Fact]
    public void ACarRolledForMoreThanFiveSecondsIsRighted()
    {
        car.transform.localEulerAngles = new Vector3(0, 90, 20);
        // A 20 degree roll stays through 250 frames. Two frames later the car is righted and only
        // its 90 degree yaw is kept.
        Frames(250);
        Assert.Equal(20, car.transform.localEulerAngles.z);
        Frames(2);
        Assert.Equal((0f, 90f, 0f), (car.transform.localEulerAngles.x, car.transform.localEulerAngles.y, car.transform.localEulerAngles.z));
    }

    [Fact]
    public void ACarUprightAgainWithinFiveSecondsIsNotRightedButAPitchedOneIs()
    {
        car.transform.localEulerAngles = new Vector3(0, 0, 340);
        Frames(200);
        // The single frame at 350 degrees restarts the timer, so 100 more frames at 340 are not
        // enough to right the car.
        car.transform.localEulerAngles = new Vector3(0, 0, 350);
        Host.Frame();
        car.transform.localEulerAngles = new Vector3(0, 0, 340);
        Frames(100);
        Assert.Equal(340, car.transform.localEulerAngles.z);
        // A 35 degree pitch also counts, and the car is righted after 252 frames.
        car.transform.localEulerAngles = new Vector3(35, 0, 0);
        Frames(252);
        Assert.Equal(0, car.transform.localEulerAngles.x);
    }

    [Fact]
    public void SidewaysSlipSmokesAndPlaysTheSkidSoundOnce()
    {
        var skidding = car.WheelFL.GetComponent<Skidding>();
        // A sideways slip of -1.5 makes the wheel smoke and shows the skid object. Over three
        // frames its sound plays only once; a slip of 1 stops all three.
        car.WheelFL.groundHit = new WheelHit { collider = car.WheelFL, sidewaysSlip = -1.5f };
        Frames(3);
        Assert.True(skidding.skidSmoke.particleEmitter.emit && skidding.SkidObj.renderer.enabled);
        Assert.Equal((1, true), (skidding.SkidObj.audio.timesPlayed, skidding.SkidObj.audio.isPlaying));
        car.WheelFL.groundHit.sidewaysSlip = 1;
        Host.Frame();
        Assert.False(skidding.skidSmoke.particleEmitter.emit || skidding.SkidObj.renderer.enabled);
        Assert.False(skidding.SkidObj.audio.isPlaying);
    }

    [Fact]
    public void OnlyAGroundedRearWheelUnderThrottleBelow300RpmSpins()
    {
        // WheelFR is left ungrounded. Of the grounded wheels, only WheelRL spins: WheelFL is a
        // front wheel and WheelRR is at 300 rpm.
        foreach (var wheel in new[] { car.WheelFL, car.WheelRL, car.WheelRR })
            wheel.groundHit.collider = wheel;
        car.WheelRR.rpm = 300;
        Hold("z");
        Assert.Equal(new[] { false, true, false, false },
            new[] { car.WheelFL, car.WheelRL, car.WheelRR, car.WheelFR }.Select(w => w.GetComponent<Skidding>().skidSmoke.particleEmitter.emit));
    }

    [Fact]
    public void ABrakingSectorSlowsAFastAICarUntilItLeaves()
    {
        var ai = Find<AICar>("rivalCar");
        var sector = GameObject.Find("BreakingSector");
        // 70 divided by 0.144 rpm makes the AI car read a speed of 70, fast enough for the sector
        // to cut its drive and brake both rear wheels at 100.
        ai.wheelRL.rpm = 70 / 0.144f;
        ai.wheelRR.motorTorque = 30;
        Host.Frame();
        Host.Send(sector, "OnTriggerStay", ai.GetComponent<Collider>());
        Assert.Equal((0f, 100f, 100f, true, true), (ai.wheelRR.motorTorque, ai.wheelRL.brakeTorque, ai.wheelRR.brakeTorque, ai.inSector, ai.isBreaking));
        // Leaving the sector releases both brakes and clears inSector and isBreaking.
        Host.Send(sector, "OnTriggerExit", ai.GetComponent<Collider>());
        Assert.Equal((0f, 0f, false, false), (ai.wheelRL.brakeTorque, ai.wheelRR.brakeTorque, ai.inSector, ai.isBreaking));
    }

    [Fact]
    public void AnAICarBelowMinSpeedHasItsBrakesReleasedAndOtherCarsAreIgnored()
    {
        var ai = Find<AICar>("rivalCar");
        var sector = GameObject.Find("BreakingSector");
        (ai.wheelRL.brakeTorque, ai.wheelRR.brakeTorque, ai.inSector) = (100, 100, true);
        // At a speed of 50 the sector releases the preset brakes and clears inSector, though
        // isBreaking stays true.
        ai.wheelRL.rpm = 50 / 0.144f;
        Host.Frame();
        Host.Send(sector, "OnTriggerStay", ai.GetComponent<Collider>());
        Assert.Equal((0f, 0f, false, true), (ai.wheelRL.brakeTorque, ai.wheelRR.brakeTorque, ai.inSector, ai.isBreaking));
        Hold("z");
        // The player's own collider in the sector leaves its full drive torque untouched.
        Host.Send(sector, "OnTriggerStay", car.GetComponent<Collider>());
        Assert.Equal(car.maxTorque, car.WheelRL.motorTorque);
    }

    [Fact]
    public void ThePathIsDrawnFromWaypointToWaypointWithoutClosingTheLoop()
    {
        var path = Find<Path>("Path");
        Gizmos.drawn.Clear();
        Host.Send(path.gameObject, "OnDrawGizmos");
        var points = path.paths.Select(p => p.transform.position).ToArray();
        // Spheres of radius 0.3 are drawn at every waypoint but the first. Seven lines join the
        // eight waypoints in order, with no line from the last back to the first, and all of them
        // are white.
        Assert.Equal(points.Skip(1).SelectMany(p => new[] { ("WireSphere", p, 0.3f) }),
            Gizmos.drawn.Where(d => d.kind == "WireSphere").Select(d => (d.kind, d.from, d.radius)));
        Assert.Equal(points.Take(7).Zip(points.Skip(1)), Gizmos.drawn.Where(d => d.kind == "Line").Select(d => (d.from, d.to)));
        Assert.All(Gizmos.drawn, d => Assert.Equal(Color.white, d.color));
    }
}
