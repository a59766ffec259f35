using System;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using Xunit;

// The stand-ins hold static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a level as the example host does: built as its scene would be, one frame run.
public class LevelTests
{
    Level level;
    StringWriter console = new StringWriter();

    public LevelTests()
    {
        PlayerPrefs.DeleteAll();
        GameVars.isLoggedIn = false;
        GameVars.timesFailed = 0;
        Advertisement.result = ShowResult.Finished;
        // Displaying uses up any interstitial an earlier test left ready; this runs before the
        // console is redirected, so its output line is not counted here.
        AdMobAndroid.displayInterstitial();
        Console.SetOut(console);
        Start("level3");
    }

    void Start(string name)
    {
        level = new Level(name);
        // This single frame runs Awake and Start for the new level's scripts.
        Wait(0.02f);
    }

    static void Wait(float seconds)
    {
        // Seconds are turned into whole frames, so 1.1 runs 55 frames and 0.9 runs 45, and each
        // frame moves the clock by 0.02 times Time.timeScale.
        for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Engine.Frame(0.02f);
    }

    /// <summary>
    /// Counts the lines of this test's console output that contain the given text.
    /// </summary>
    int Lines(string text) => console.ToString().Split('\n').Count(l => l.Contains(text));

    [Fact]
    public void Drive()
    {
        Assert.Equal(-1, Screen.sleepTimeout);
        Assert.Equal(level.bus.centerMass.localPosition, level.bus.GetComponent<Rigidbody>().centerOfMass);
        Sprite forward = level.transmission.sprite;
        level.hud.gasPedalDown();
        Wait(0.02f);
        // Gas in first gear gives 600 times its ratio of 4.3, which is 2580, on each front wheel.
        Assert.Equal(600 * 4.3f, level.bus.FrontLeftWheel.motorTorque);
        Assert.Equal(600 * 4.3f, level.bus.FrontRightWheel.motorTorque);
        level.hud.transmissionControlClick();
        Assert.Same(level.hud.reverseControl, level.transmission.sprite);
        level.hud.gasPedalDown();
        Wait(0.02f);
        Assert.Equal(-600 * 4.3f, level.bus.FrontLeftWheel.motorTorque);
        level.hud.transmissionControlClick();
        Assert.Same(forward, level.transmission.sprite);
        level.hud.gasPedalUp();
        level.bus.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
        Wait(0.02f);
        // At a speed of 20 with the gas up, the test expects no torque and a drag of 0.5.
        Assert.Equal(0, level.bus.FrontLeftWheel.motorTorque);
        Assert.Equal(0.5f, level.bus.GetComponent<Rigidbody>().drag);
    }

    [Fact]
    public void Brake()
    {
        level.hud.brakePedalDown();
        // While the pedal is down, each front wheel is expected to have 40 of brake torque, and 0
        // once it is released.
        Assert.Equal(40, level.bus.FrontLeftWheel.brakeTorque);
        Assert.Equal(40, level.bus.FrontRightWheel.brakeTorque);
        level.hud.brakePedalUp();
        Assert.Equal(0, level.bus.FrontLeftWheel.brakeTorque);
        Assert.Equal(0, level.bus.FrontRightWheel.brakeTorque);
    }

    [Fact]
    public void Steer()
    {
        WheelCollider wheel = level.bus.FrontLeftWheel;
        // A drag 50 pixels right of its press is 50 / 200 = 0.25 of a full turn; the vertical
        // movement is ignored.
        level.steering.OnDrag(new PointerEventData { pressPosition = new Vector2(100, 40), position = new Vector2(150, 90) });
        Assert.Equal(0.25f, level.steering.normalizedTurn);
        Wait(0.02f);
        // A quarter turn gives 11.25 degrees and full left gives -45 below, so a full turn is 45
        // degrees.
        Assert.Equal(11.25f, wheel.steerAngle);
        Assert.Equal(11.25f, level.bus.FrontRightWheel.steerAngle);
        // Sideways grip is 20 in the frame the wheel turns and back to 1 on the next frame, for
        // the back wheels too.
        Assert.Equal(20, wheel.sidewaysFriction.stiffness);
        Wait(0.02f);
        Assert.Equal(1, wheel.sidewaysFriction.stiffness);
        Assert.Equal(1, level.bus.BackRightWheel.sidewaysFriction.stiffness);
        // With no press position the press counts as 0, so a drag of 500 pixels is clamped to a
        // full right turn.
        level.steering.OnDrag(new PointerEventData { position = new Vector2(500, 0) });
        Assert.Equal(1, level.steering.normalizedTurn);
        level.steering.OnDrag(new PointerEventData { position = new Vector2(-500, 0) });
        Wait(0.04f);
        Assert.Equal(-45, wheel.steerAngle);
        Assert.Equal(1, wheel.sidewaysFriction.stiffness);
        level.steering.OnPointerUp(new PointerEventData());
        Assert.Equal(0, level.steering.normalizedTurn);
    }

    [Fact]
    public void GearsShiftUpAndDownToTheGearThatFits()
    {
        // 800 wheel rpm in first gear is 3440 engine rpm, at which the test expects gear 1; at 300
        // wheel rpm it expects gear 0 again.
        level.bus.FrontLeftWheel.rpm = level.bus.FrontRightWheel.rpm = 800;
        Wait(0.02f);
        Assert.Equal(800 * 4.3f, level.bus.EngineRPM);
        Assert.Equal(1, level.bus.CurrentGear);
        level.bus.FrontLeftWheel.rpm = level.bus.FrontRightWheel.rpm = 300;
        Wait(0.02f);
        Assert.Equal(0, level.bus.CurrentGear);
    }

    [Fact]
    public void LevelStartRunsTimeAndShowsTheMessageOnLevel1And15()
    {
        // Starting the level requests an interstitial, because the constructor used up any earlier
        // one.
        Assert.True(AdMobAndroid.isInterstitialReady());
        Assert.Null(level.hud.hudHolder.animation.played);
        foreach (string name in new[] { "level1", "level15" })
        {
            // Time and audio are stopped before each start to show that starting a level restores
            // them.
            Time.timeScale = 0;
            AudioListener.pause = true;
            Start(name);
            Assert.Equal(1, Time.timeScale);
            Assert.False(AudioListener.pause);
            // Level1 and level15 open with the message clip, while level3 plays none.
            Assert.Equal("textDown", level.hud.hudHolder.animation.played);
        }
        level.hud.closeMessage();
        Assert.Equal("textUp", level.hud.hudHolder.animation.played);
    }

    [Fact]
    public void PauseFreezesAfterThePanelAndResumeUnfreezes()
    {
        // Pausing silences audio and locks every control button at once, but time freezes only
        // between 0.9 and 1.1 seconds later.
        level.hud.pauseBtn();
        Assert.True(AudioListener.pause);
        Assert.All(level.buttons, b => Assert.False(b.interactable));
        Wait(0.9f);
        Assert.Equal(1, Time.timeScale);
        Wait(0.2f);
        Assert.Equal(0, Time.timeScale);
        level.hud.pauseResumeBtn();
        Assert.False(AudioListener.pause);
        Assert.All(level.buttons, b => Assert.True(b.interactable));
        Wait(0.02f);
        Assert.Equal(1, Time.timeScale);
        // A resume while the pause still waits for its panel keeps the game running.
        level.hud.pauseBtn();
        level.hud.pauseResumeBtn();
        Wait(1.1f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CameraSwitchesWithMirrorsOnlyInTheHeadView()
    {
        level.hud.cameraBtn();
        Assert.True(level.hud.headCamera.gameObject.activeSelf);
        Assert.False(level.hud.mainCamera.gameObject.activeSelf);
        Assert.True(level.hud.mirrors.gameObject.activeSelf && level.hud.mirrorsT.gameObject.activeSelf);
        level.hud.cameraBtn();
        Assert.True(level.hud.mainCamera.gameObject.activeSelf);
        Assert.False(level.hud.headCamera.gameObject.activeSelf || level.hud.mirrors.gameObject.activeSelf || level.hud.mirrorsT.gameObject.activeSelf);
        level.hud.camDisabled = true;
        level.hud.cameraBtn();
        Assert.True(level.hud.mainCamera.gameObject.activeSelf);
    }

    [Fact]
    public void LevelDoneUnlocksTheNextAndKeepsTheBestWholeSeconds()
    {
        // Waiting 37.8 seconds runs 1890 frames; the record is stored as 37 whole seconds, not
        // rounded up to 38.
        Wait(37.8f);
        level.hud.fireDone();
        Assert.Null(level.hud.mainCamera.GetComponent<cameraRotation>());
        Assert.Null(level.hud.headCamera.GetComponent<cameraRotation>());
        Assert.Equal("doneUpAnimation", level.hud.hudHolder.animation.played);
        Assert.True(AudioListener.pause);
        Assert.All(level.buttons, b => Assert.False(b.interactable));
        // Finishing a level unlocks the next one by setting its key to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("level4"));
        Assert.Equal(37, PlayerPrefs.GetInt("level3_time"));
        Assert.Equal("Time: 37 sec", level.hud.timeText.text);
        // Faster replaces, slower and the same whole second keep the record.
        foreach ((int stored, int kept) in new[] { (42, 37), (30, 30), (37, 37) })
        {
            PlayerPrefs.SetInt("level3_time", stored);
            level.hud.fireDone();
            Assert.Equal(kept, PlayerPrefs.GetInt("level3_time"));
        }
        // About a second after finishing, time freezes. The four finishes show only one
        // interstitial, because the one requested at level start is used up by the first.
        Wait(1.1f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, Lines("interstitial shown"));
    }

    [Fact]
    public void LeaderboardGetsTheBestTimeWhenSignedIn()
    {
        level.hud.fireDone();
        // While not signed in, finishing reports nothing to the game service.
        Assert.Equal(0, Lines("game service"));
        GameVars.isLoggedIn = true;
        foreach (string name in new[] { "level3", "level1" })
        {
            Start(name);
            // Two seconds give a score of 2, sent to the board named after the level in upper
            // case.
            Wait(2);
            level.hud.fireDone();
            Assert.Equal(1, Lines("score 2 reported to LEADERBOARD_ID_" + name.ToUpper()));
        }
        Assert.Equal(1, Lines("achievement ACHIEVEMENT_ID_LEVEL1 at 100%"));
    }

    [Fact]
    public void EveryThirdFailureShowsAnAd()
    {
        // GameVars.timesFailed is static, so the count survives each restart; the video plays on
        // the third failure and the count goes back to 0.
        for (int fail = 1; fail <= 3; fail++)
        {
            Assert.Equal(0, Lines("ads: video shown"));
            level.hud.fireFailed();
            Assert.Equal("failedUpAnimation", level.hud.hudHolder.animation.played);
            Assert.Equal(1, Time.timeScale);
            Wait(1.1f);
            Assert.Equal(0, Time.timeScale);
            level.hud.restartBtn();
            // Restart destroys the scene, so the level is built again as the host would.
            Start(Application.loadedLevelName);
        }
        Assert.Equal(1, Lines("ads: video shown"));
        Assert.Equal(0, GameVars.timesFailed);
    }

    [Fact]
    public void SkipLoadsTheNextLevelOnlyForAFinishedVideo()
    {
        Advertisement.result = ShowResult.Skipped;
        level.hud.skipBtn();
        // A skipped video leaves the HUD alive, so no scene was loaded and level4 stays locked.
        Assert.True(level.hud);
        Assert.Equal(0, PlayerPrefs.GetInt("level4"));
        Advertisement.result = ShowResult.Finished;
        level.hud.skipBtn();
        Assert.False(level.hud);
        Assert.Equal(1, PlayerPrefs.GetInt("level4"));
        Assert.Equal("level4", Application.loadedLevelName);
    }

    [Fact]
    public void RestartMenuAndNextLoadTheirLevels()
    {
        level.hud.restartBtn();
        Assert.False(level.hud);
        Assert.Equal("level3", Application.loadedLevelName);
        Start("level3");
        level.hud.nextBtn();
        Assert.Equal("level4", Application.loadedLevelName);
        Start("level4");
        level.hud.mainBtn();
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void PassengersBoardAtFourWheelsAndControlReturnsAfterTheDoorCloses()
    {
        pickUpPlace pickup = level.pickup;
        // Three triggers are not enough to start boarding; four are.
        pickup.parkingTriggerCount = 3;
        Wait(0.02f);
        Assert.Null(pickup.busDoor.animation.played);
        pickup.parkingTriggerCount = 4;
        Wait(1);
        Assert.True(level.hud.camDisabled);
        Assert.True(pickup.passengerCam.activeSelf);
        Assert.False(level.hud.mainCamera.gameObject.activeSelf || level.hud.mirrors.gameObject.activeSelf);
        // While passengers board, each front wheel is held by 1000 of brake torque.
        Assert.Equal(1000, level.bus.FrontLeftWheel.brakeTorque);
        Assert.Equal(1000, level.bus.FrontRightWheel.brakeTorque);
        Assert.Equal("openDoor", pickup.busDoor.animation.played);
        // Each passenger starts 5 units from the door point and is 2.5 units away after one
        // second, checked to three decimal places.
        Assert.All(pickup.passengers, p => Assert.Equal(2.5f, (p.transform.position - pickup.stepUpDoorPoint.position).magnitude, 3));
        pickup.finishLoading();
        Assert.Equal("closeDoor", pickup.busDoor.animation.played);
        // Control returns between 1.2 and 1.4 seconds after the door starts to close: the brakes
        // are released and the stop is marked as loaded.
        Wait(1.2f);
        Assert.True(level.hud.camDisabled);
        Wait(0.2f);
        Assert.False(level.hud.camDisabled);
        Assert.True(level.hud.mainCamera.gameObject.activeSelf);
        Assert.False(pickup.passengerCam.activeSelf);
        Assert.Equal(0, level.bus.FrontLeftWheel.brakeTorque);
        Assert.True(level.stop.loadedPassengers);
        Assert.False(pickup);
    }
}
