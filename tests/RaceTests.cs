/*
 * Checks the race HUD of scene 3. Each test opens the race through Scenes.Open with a saved
 * control mode, then calls the HUD's handlers or sets the wheel angle or the tilt, and runs frames
 * with Scenes.Frame. It then asserts on TruckUI's static inputs, on which panels are active, on
 * the mode sprites, on Time.timeScale and on the scene loaded next. A scene asked for by a button
 * becomes active only in the next Frame, so those tests run one before they read the build index.
 */
using System.Linq;
using RGSK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RaceTests
{
    // Opens the race as the example does, with the control mode saved before it.
    static TruckUI Open(int steeringoption = 0)
    {
        // PlayerPrefs lives for the whole run, so clearing it keeps cash or a mode saved by an
        // earlier test out of this race.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("steeringoption", steeringoption);
        // The cast holds because Scenes.Open returns the TruckUI that Race builds for index 3.
        return (TruckUI)Scenes.Open(3);
    }

    static bool[] Active(GameObject[] objects)
    {
        return objects.Select(o => o.activeSelf).ToArray();
    }

    static bool[] Controls(TruckUI hud)
    {
        // Reads children 0 to 2 of the Controls panel; steering mode is expected to give {false,
        // true, false}.
        return Enumerable.Range(0, 3).Select(i => hud.Panels[1].transform.GetChild(i).gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void DrivingButtonsSetTheInputWhilePressed()
    {
        TruckUI hud = Open();

        hud.Accelaration(true);
        hud.Brake(true);
        hud.HandBrake(true);
        hud.Nitro(true);
        hud.SteerValue(0.3f);
        // Pressing is expected to set each input to 1 or true and releasing to set it to 0 or
        // false, while the steer value is kept as given.
        Assert.Equal((1f, 1f, 1f, true, 0.3f), (TruckUI.speed, TruckUI.brake, TruckUI.handbrake, TruckUI.flag, hud.steerVal));
        hud.Accelaration(false);
        hud.Brake(false);
        hud.HandBrake(false);
        hud.Nitro(false);
        Assert.Equal((0f, 0f, 0f, false), (TruckUI.speed, TruckUI.brake, TruckUI.handbrake, TruckUI.flag));

        hud.LeftRotate(true);
        // Expects left to read -1 while pressed, and a right press then to clear left back to 0.
        Assert.Equal(-1, TruckUI.left);
        hud.RightRotate(true);
        Assert.Equal((0f, 1f), (TruckUI.left, TruckUI.right));
        hud.RightRotate(false);
        Assert.Equal(0, TruckUI.right);
    }

    [Fact]
    public void ModeButtonsSaveShowAndReadTheirControls()
    {
        TruckUI hud = Open();
        Time.unscaledDeltaTime = 0.1f;

        hud.btnEvent("steering");
        Assert.Equal(1, PlayerPrefs.GetInt("steeringoption"));
        Assert.Equal(new[] { false, true, false }, Controls(hud));
        Assert.Equal(new[] { "RightLeftOff", "SteeringOn", "TiltOff" },
            new[] { hud.rightleft_btn_Image, hud.steering_btn_Image, hud.tilt_btn_Image }.Select(image => image.sprite.name));
        // 100 of the wheel's 200 degrees gives 0.5 through GetClampedValue, which is expected in
        // TruckUI.steer after one frame.
        hud.MySteer.GetComponent<SteeringWheel>().angle = 100;
        Scenes.Frame();
        Assert.Equal(0.5f, TruckUI.steer);

        hud.btnEvent("tilt");
        Assert.Equal(2, PlayerPrefs.GetInt("steeringoption"));
        Assert.Equal(new[] { false, false, true }, Controls(hud));
        Assert.Equal(new[] { false, true }, Active(hud.Brakes));
        // In tilt mode the x tilt of 0.4 is expected in left after a frame, with steer back at 0.
        Input.acceleration = new Vector3(0.4f, 0, 0);
        Scenes.Frame();
        Assert.Equal(0.4f, TruckUI.left);
        Assert.Equal(0, TruckUI.steer);

        // A second press of tilt is expected to leave its button on the Off sprite.
        hud.btnEvent("tilt");
        Assert.Equal("TiltOff", hud.tilt_btn_Image.sprite.name);
    }

    [Fact]
    public void ANewRaceAppliesTheSavedModeAndReadsTheWheel()
    {
        // Mode 1 is saved before the scene loads, so the steering controls and sprite must come
        // from the scene's own start-up.
        TruckUI hud = Open(1);

        Assert.Equal(new[] { false, true, false }, Controls(hud));
        Assert.Equal("SteeringOn", hud.steering_btn_Image.sprite.name);
        // -300 / 200 = -1.5, which is clamped to -1.
        hud.MySteer.GetComponent<SteeringWheel>().angle = -300;
        Scenes.Frame();
        Assert.Equal(-1, TruckUI.steer);
    }

    [Fact]
    public void PauseFreezesAndContinueResumesWithoutPanel4InTiltMode()
    {
        TruckUI hud = Open(2);

        // Printed captures the console, so the interstitial shown on pause can be matched.
        string printed = ShopTests.Printed(() => hud.btnEvent("pause"));
        Assert.Contains("interstitial " + MoPubAds._interstitialOnSelectionId, printed);
        Assert.True(hud.Panels[2].activeSelf);
        Assert.False(hud.BtnPanels.activeSelf);
        Assert.All(hud.ControllersPanels, panel => Assert.False(panel.activeSelf));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("TiltOn", hud.tilt_btn_Image.sprite.name);

        hud.btnEvent("continue");
        Assert.False(hud.Panels[2].activeSelf);
        Assert.True(hud.BtnPanels.activeSelf);
        // The fifth controller panel, index 4, is expected to stay hidden because mode 2, tilt,
        // was saved.
        Assert.Equal(new[] { true, true, true, true, false }, Active(hud.ControllersPanels));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ResetSetsTheTruckUprightAndRunsTime()
    {
        TruckUI hud = Open();
        // Pausing first stops time and hides the controllers, so the test can see reset bring both
        // back.
        hud.btnEvent("pause");
        Transform truck = GameObject.FindGameObjectWithTag("Player").transform;
        // After reset, x and z are expected to go to 0 while the heading of 30 stays, which is
        // what PlayerControl.Respawn does.
        truck.eulerAngles = new Vector3(80, 30, 170);

        hud.btnEvent("reset");

        Assert.Equal(new Vector3(0, 30, 0), truck.eulerAngles);
        Assert.All(hud.ControllersPanels, panel => Assert.True(panel.activeSelf));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HomeRestartAndNextLoadTheirScenesWithTimeRunning()
    {
        // Pairs each button with the build index it should load: 0 for home, 3 for restart and 2
        // for next. Each pass opens a fresh race.
        foreach (var (button, scene) in new[] { ("home", 0), ("restart", 3), ("next", 2) })
        {
            TruckUI hud = Open();
            LevelSelection.LevelFlag = false;
            // levelfail is set only for restart, yet all three buttons are expected to clear it.
            TruckUI.levelfail = button == "restart";
            Time.timeScale = 0;

            hud.btnEvent(button);
            Assert.Equal((1f, false, button == "next"), (Time.timeScale, TruckUI.levelfail, LevelSelection.LevelFlag));
            // The load asked for by the button finishes only in Frame.
            Scenes.Frame();
            Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void RestartReloadsTheSceneItIsIn()
    {
        // Builds the race inside scene 5 instead of 3, so restart must reload the active scene's
        // index. Calling Scenes.Race directly sends no Awake or Start.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(5);
        SceneManager.FinishLoad();
        TruckUI hud = Scenes.Race();

        hud.btnEvent("restart");
        Scenes.Frame();

        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void LevelFailShowsTheFailScreenOnce()
    {
        TruckUI hud = Open();
        TruckUI.levelfail = true;

        // One frame is expected to show the fail screen and clear levelfail.
        Scenes.Frame();

        Assert.True(hud.Panels[6].activeSelf);
        Assert.Equal("FailMusic", hud.soundmanager.bgmAudio.clip.name);
        Assert.True(hud.soundmanager.bgmAudio.isPlaying);
        // Child 0 of the truck is its Engine sound.
        Assert.True(GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).GetComponent<AudioSource>().mute);
        Assert.Equal(0, Time.timeScale);
        Assert.False(hud.BtnPanels.activeSelf);
        Assert.All(hud.ControllersPanels, panel => Assert.False(panel.activeSelf));
        Assert.False(TruckUI.levelfail);
    }

    [Fact]
    public void RateUsShowsDismissesAndOpensTheStorePage()
    {
        TruckUI hud = Open();

        hud.ShowRateUsPanel();
        Assert.True(hud.RateUsPanel.activeSelf);
        hud.btnEvent("dismiss");
        Assert.False(hud.RateUsPanel.activeSelf);
        // Application.OpenURL prints the address it is given, and that printed line is what is
        // matched.
        Assert.Contains("open market://details?id=" + Application.identifier, ShopTests.Printed(() => hud.btnEvent("like")));
    }

    [Fact]
    public void SpinnerTurns36DegreesASecondAndStopsWhileTimeIsFrozen()
    {
        Open();
        Transform spinner = GameObject.all.Single(o => o.GetComponent<loadingBarAnimator>() != null).transform;
        Time.unscaledDeltaTime = 0.5f;

        // 36 degrees a second over 0.5 s gives 18. With time scale 0 the angle is expected to stay
        // at 18; both checks are to 3 decimals.
        Scenes.Frame();
        Assert.Equal(18, spinner.eulerAngles.z, 3);
        Time.timeScale = 0;
        Scenes.Frame();
        Assert.Equal(18, spinner.eulerAngles.z, 3);
    }
}
