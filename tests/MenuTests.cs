/*
 * Drives the Menu scene frame by frame through Host.Frame, the same loop the host runs, and checks
 * what the menu scripts produce. The checks cover the wing and body textures chosen, cameras
 * switching every 150 frames, the labels and buttons drawn, and each button's quit or level
 * request arriving half a second after its click. The last test then loads SabMenu in the same run
 * and checks where its camera ends up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    readonly MenuController menu;

    public MenuTests() : base("Menu") => menu = Find<MenuController>("MenuController");

    /// <summary>
    /// Finds the one item with this text drawn by the last OnGUI pass and clicks one unit inside
    /// its top-left corner. It then runs a frame so that OnGUI sees the click; Host.Frame clears
    /// the click after OnGUI, so it lasts only that frame.
    /// </summary>
    static void Click(string button)
    {
        var rect = GUI.drawn.Single(d => d.text == button).rect;
        GUI.click = new Vector2(rect.x + 1, rect.y + 1);
        Host.Frame();
    }

    [Fact]
    public void MenuDressesTheCarsTurnsTheCamerasAndGoRaceLoadsTheSubMenu()
    {
        // The stub's screen is 480 high by default; at 960, the font sizes below are checked at
        // twice a base size, and the third label sits at 960 - 20 = 940.
        Screen.height = 960;
        Host.Frame();
        Assert.Single(Enumerable.Range(1, 3), i => menu.car_M_Wings.transform.FindChild("wing" + i).gameObject.renderer.enabled);
        Assert.Contains(menu.CarBody_M_Material.mainTexture, menu.CarBody_M_Texture);
        Assert.Contains(menu.RivalBody_M_Material.mainTexture, menu.RivalBody_M_Texture);
        Assert.Equal((28 * 2, 88 * 2, 22 * 2, 88 * 2), (menu.labelStyle1.fontSize, menu.labelStyle2.fontSize, menu.labelStyle3.fontSize, menu.labelStyle4.fontSize));
        var cameras = new[] { menu.Camera1, menu.Camera2, menu.Camera3 };
        // At 0.02 s a frame, 150 frames are 3 s, so camera 1, 2 and 3 each take a turn and then
        // camera 1 is on again.
        foreach (var on in new[] { 0, 1, 2, 0 })
        {
            Assert.Equal(new[] { 0, 1, 2 }.Select(i => i == on), cameras.Select(c => c.enabled));
            Frames(150);
        }

        var labels = GUI.drawn.Where(d => d.kind == "Label").ToArray();
        Assert.Equal(labels[0].text, labels[1].text);
        Assert.Equal((labels[1].rect.x + 5, labels[1].rect.y + 5), (labels[0].rect.x, labels[0].rect.y));
        Assert.Equal((400f, 940f), (labels[2].rect.x, labels[2].rect.y));
        Assert.Equal(new[] { "EXIT", "TRAINING", "GARAGE", "GO RACE" }, GUI.drawn.Where(d => d.kind == "Button").Select(d => d.text));

        Click("GO RACE");
        Assert.Single(Clones("pushSound"));
        // The click frame plus 23 more is 0.46 s, with nothing asked for yet; two frames later, at
        // 0.5 s, the level has been asked for.
        Frames(23);
        Assert.Null(Application.levelToLoad);
        Frames(2);
        Assert.Equal("SabMenu", Application.levelToLoad);
    }

    [Theory]
    [InlineData("EXIT", null)]
    [InlineData("TRAINING", "Training")]
    [InlineData("GARAGE", "Garage")]
    public void EachOtherButtonActsHalfASecondAfterItsClick(string button, string level)
    {
        Host.Frame();
        Click(button);
        Frames(23);
        Assert.Equal((false, null), (Application.quit, Application.levelToLoad));
        Frames(2);
        Assert.Equal((level == null, level), (Application.quit, Application.levelToLoad));
    }

    [Fact]
    public void SceneryMovesAsTheScriptsSay()
    {
        Frames(10);
        float t = Time.time;
        Assert.Equal(Mathf.Sin(t), GameObject.Find("car_M").transform.position.x, 4);
        Near(new Vector3(3 + Mathf.Sin(t * 0.5f) * 1.5f, 0, 8 + Mathf.Sin(t * 0.3f) * 4), GameObject.Find("rivalCar").transform.position);
        Assert.Equal(888 * 0.2f, Find<Menu_wheel>("wheel").transform.localEulerAngles.x, 3);
        var road = GameObject.Find("road").transform;
        Assert.Equal(-10, road.position.z, 3);
        Frames(91);
        Assert.Equal(0, road.position.z);

        // The SabMenu camera starts at (0, 2, -6) and is expected at (-6, 2, 0) after 150 frames,
        // or 3 s.
        Scenes.Load("SabMenu");
        Frames(150);
        Near(new Vector3(-6, 2, 0), GameObject.Find("Camera").transform.position);
    }
}
