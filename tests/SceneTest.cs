using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes, the test doing the engine's part.</summary>
public abstract class SceneTest
{
    static readonly string os = SystemInfo.operatingSystem;

    protected SceneTest(string scene)
    {
        Input.keys.Clear();
        Input.touches.Clear();
        SystemInfo.operatingSystem = os;
        (Screen.width, Screen.height) = (800, 480);
        Application.quit = false;
        Scenes.Load(scene);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Host.Frame();
    }

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    protected static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, $"expected ({expected.x}, {expected.y}, {expected.z}), got ({actual.x}, {actual.y}, {actual.z})");

    protected static GameObject[] Clones(string name) => GameObject.scene.Where(g => g.name == name + "(Clone)").ToArray();
}
