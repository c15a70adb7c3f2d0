// Builds the scenes the scripts name, as the engine would load them: the objects, the real scripts
// on them and the values their inspectors would hold. Textures and materials are blank placeholders.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Every object in the scene is destroyed before the new scene is built; the list is copied
    /// first because Destroy removes each object from it. levelToLoad is cleared so that the host's
    /// check after each frame does not load the same level again. Garage builds no objects, and a
    /// name not listed throws.
    /// </summary>
    public static void Load(string name)
    {
        foreach (var gameObject in GameObject.scene.ToArray())
            Object.Destroy(gameObject);
        Application.levelToLoad = null;
        switch (name)
        {
            case "Menu": Menu(); break;
            case "SabMenu": SabMenu(); break;
            case "Training": Training(); break;
            case "Garage": break;
            default: throw new ArgumentException("no scene named " + name);
        }
    }

    /// <summary>
    /// parent is set before localPosition, so x, y and z are an offset from the parent; with no
    /// parent they are the world position.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    // A prefab is an asset, not part of the scene: only its clones join it.
    static GameObject Prefab<T>(string name) where T : Component, new()
    {
        // The object leaves GameObject.scene right after joining it, so the host never sends it
        // messages and Find cannot see it. Instantiate copies every component except the
        // Transform, in this order, into an object named name(Clone) that does join the scene.
        var prefab = Obj(name);
        GameObject.scene.Remove(prefab);
        prefab.AddComponent<DestroyTimer>();
        prefab.AddComponent<T>();
        return prefab;
    }

    /// <summary>
    /// Numbering starts at 1: Textures("carBody", 4) gives carBody1, carBody2, carBody3 and
    /// carBody4.
    /// </summary>
    static Texture2D[] Textures(string name, int count) =>
        Enumerable.Range(1, count).Select(i => new Texture2D { name = name + i }).ToArray();

    static void Menu()
    {
        var menu = Obj("MenuController").AddComponent<MenuController>();
        menu.pushSound = Prefab<AudioSource>("pushSound");
        menu.Camera1 = Obj("Camera1", null, 0, 2, -6).AddComponent<Camera>();
        menu.Camera2 = Obj("Camera2", null, 5, 1, 0).AddComponent<Camera>();
        menu.Camera3 = Obj("Camera3", null, 0, 4, 8).AddComponent<Camera>();
        menu.CarBody_M_Material = new Material { name = "carBody" };
        menu.CarBody_M_Texture = Textures("carBody", 4);
        menu.RivalBody_M_Material = new Material { name = "rivalBody" };
        menu.RivalBody_M_Texture = Textures("rivalBody", 4);
        var car = Obj("car_M");
        car.AddComponent<Menu_car>();
        // One wheel per corner, 0.8 to each side and 1.3 forward or back, each a child of car_M.
        foreach (var (x, z) in new[] { (-0.8f, 1.3f), (0.8f, 1.3f), (-0.8f, -1.3f), (0.8f, -1.3f) })
            Obj("wheel", car.transform, x, 0.4f, z).AddComponent<Menu_wheel>();
        menu.car_M_Wings = Obj("wings", car.transform, 0, 1, -2);
        for (int i = 1; i <= 3; i++)
            Obj("wing" + i, menu.car_M_Wings.transform).AddComponent<Renderer>().enabled = false;
        // positionX and positionZ equal the x and z this object is placed at, with a separate time
        // and width for each axis.
        var rival = Obj("rivalCar", null, 3, 0, 8).AddComponent<Menu_rivalCar>();
        (rival.positionX, rival.timeX, rival.widthX) = (3, 0.5f, 1.5f);
        (rival.positionZ, rival.timeZ, rival.widthZ) = (8, 0.3f, 4);
        Obj("road").AddComponent<Menu_road>();
    }

    static void SabMenu()
    {
        var camera = Obj("Camera", null, 0, 2, -6);
        camera.AddComponent<Camera>();
        // The target is a bare object at the origin, 2 below the camera and 6 ahead of it along z.
        camera.AddComponent<SabMenuCamera>().target = Obj("car");
    }

    /// <summary>
    /// rpm, the torques and groundHit are left at their defaults, and the stub works nothing out,
    /// so a speed read from rpm stays 0 until the host sets it. With radius 0.4, AICar's formula
    /// gives 6 * 0.4 * 60 / 1000 = 0.144 times rpm; 500 rpm gives 72.
    /// </summary>
    static WheelCollider WheelCollider(string name, Transform car, float x, float z)
    {
        var wheel = Obj(name, car, x, 0, z).AddComponent<WheelCollider>();
        (wheel.radius, wheel.suspensionDistance) = (0.4f, 0.2f);
        return wheel;
    }

    static WheelCollider Wheel(CarController car, string name, float x, float z)
    {
        var wheel = WheelCollider(name, car.transform, x, z);
        var skidding = wheel.gameObject.AddComponent<Skidding>();
        // Wheels behind the car's centre (z below 0) count as rear wheels, so RL and RR do and FL
        // and FR don't.
        skidding.rearWheel = z < 0;
        skidding.CarObj = car.gameObject;
        // The skid mark and smoke objects are children of the wheel, so they take its position.
        skidding.SkidObj = Obj(name + "Skid", wheel.transform);
        skidding.SkidObj.AddComponent<Renderer>();
        skidding.SkidObj.AddComponent<AudioSource>();
        skidding.skidSmoke = Obj(name + "Smoke", wheel.transform);
        skidding.skidSmoke.AddComponent<ParticleEmitter>();
        return wheel;
    }

    static void Training()
    {
        // Mode 1 is not among the modes 2 to 5 that GameController names as forcing full throttle.
        Obj("GameController").AddComponent<GameController>().gameMode = 1;
        var path = Obj("Path");
        path.tag = "Path";
        // The eight waypoints lie 45 degrees apart on a circle of radius 40 centred at (40, 0, 0).
        // i = 0 gives the origin where the car starts, i = 2 gives (40, 0, 40) and i = 4 gives
        // (80, 0, 0). The Path tag is what FindGameObjectWithTag looks up.
        path.AddComponent<Path>().paths = Enumerable.Range(0, 8).Select(i =>
            Obj("waypoint" + i, null, 40 - 40 * MathF.Cos(i * MathF.PI / 4), 0, 40 * MathF.Sin(i * MathF.PI / 4))).ToArray();
        // Two plain colliders, just behind and just ahead of the car's start at the origin.
        Obj("goalBefore", null, 0, 0, -2).AddComponent<Collider>();
        Obj("goalAfter", null, 0, 0, 2).AddComponent<Collider>();

        // Host.Shown looks this object up by the name Car to print the car's state.
        var car = Obj("Car", null, 0, 0.5f, 0);
        car.AddComponent<Rigidbody>();
        car.AddComponent<AudioSource>();
        car.AddComponent<Collider>();
        // The controller is added before the wheels because Wheel takes its transform and its
        // object.
        var controller = car.AddComponent<CarController>();
        controller.WheelFL = Wheel(controller, "WheelFL", -0.8f, 1.3f);
        controller.WheelFR = Wheel(controller, "WheelFR", 0.8f, 1.3f);
        controller.WheelRL = Wheel(controller, "WheelRL", -0.8f, -1.3f);
        controller.WheelRR = Wheel(controller, "WheelRR", 0.8f, -1.3f);
        controller.WheelFLTrans = Obj("WheelFLMesh", car.transform, -0.8f, 0, 1.3f).transform;
        controller.WheelFRTrans = Obj("WheelFRMesh", car.transform, 0.8f, 0, 1.3f).transform;
        controller.WheelRLTrans = Obj("WheelRLMesh", car.transform, -0.8f, 0, -1.3f).transform;
        controller.WheelRRTrans = Obj("WheelRRMesh", car.transform, 0.8f, 0, -1.3f).transform;
        controller.bodyUndeTr = Obj("bodyUnder", car.transform).transform;
        Obj("body", car.transform, 0, 0.8653848f, 0).AddComponent<CarBodyVibrate>();
        controller.gearRatio = new[] { 40, 80, 120, 160, 200, 250 };
        controller.speedoMeterDial = new Texture2D { name = "speedoMeterDial" };
        controller.speedoMeterPointer = new Texture2D { name = "speedoMeterPointer" };
        controller.spark = Prefab<ParticleEmitter>("spark");
        controller.crashSound = Prefab<AudioSource>("crashSound");

        var rival = Obj("rivalCar", null, 5, 0.5f, -10);
        // Only the rear wheels are built for the rival, since AICar works out its speed from
        // wheelRL.
        rival.tag = "AI";
        rival.AddComponent<Collider>();
        var ai = rival.AddComponent<AICar>();
        ai.wheelRL = WheelCollider("wheelRL", rival.transform, -0.8f, -1.3f);
        ai.wheelRR = WheelCollider("wheelRR", rival.transform, 0.8f, -1.3f);
        // The sector sits 40 ahead of the car's start, and its two limits are set as the inspector
        // would hold them.
        var sector = Obj("BreakingSector", null, 0, 0, 40);
        sector.AddComponent<Collider>();
        var breaking = sector.AddComponent<BreakingSector>();
        (breaking.maxBreakTorque, breaking.minCarSpeed) = (100, 60);
    }
}
