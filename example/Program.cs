// The example host: it plays one level as the engine would, from commands read one a line on standard
// input (the README lists them), and prints the level's state after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

// One frame's length in seconds: wait n runs round(n / 0.02) frames, so wait 1 runs 50 frames and
// a wait under 0.01 runs none.
const float frame = 0.02f;
// The invariant culture makes float.TryParse read 0.5 and makes the state line print decimals with
// a point, whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Level level;
// The first argument names the starting level; with no argument the run starts at level1.
Start(args.Length > 0 ? args[0] : "level1");
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (word.Length == 0) continue;
    // With no second word, ElementAtOrDefault gives null, TryParse fails and n stays 0, so none of
    // the cases below that need a number can match.
    bool number = float.TryParse(word.ElementAtOrDefault(1), out float n);
    // A drag on the steering wheel, n pixels right of where it was pressed.
    PointerEventData touch = new PointerEventData { position = new Vector2(n, 0) };
    DriveScript bus = level.bus;
    controlScript hud = level.hud;
    // Cases marked "when number" match only if the second word parsed. With no press position the
    // press counts as 0, so steer 100 is a drag 100 pixels right of the press: half a turn at the
    // default 200-pixel full turn.
    Action command = word[0] switch
    {
        "wait" when number => () => { for (int i = 0; i < Math.Round(n / frame); i++) Engine.Frame(frame); },
        "wheels" when number => () => bus.FrontLeftWheel.rpm = bus.FrontRightWheel.rpm = n,
        "speed" when number => () => bus.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, n),
        "steer" when number => () => level.steering.OnDrag(touch),
        "park" when number => () => level.pickup.parkingTriggerCount = (int)n,
        "release" => () => level.steering.OnPointerUp(touch),
        "gas" => hud.gasPedalDown,
        "gasup" => hud.gasPedalUp,
        "brake" => hud.brakePedalDown,
        "brakeup" => hud.brakePedalUp,
        "reverse" => hud.transmissionControlClick,
        "camera" => hud.cameraBtn,
        "pause" => hud.pauseBtn,
        "resume" => hud.pauseResumeBtn,
        "close" => hud.closeMessage,
        "restart" => hud.restartBtn,
        "menu" => hud.mainBtn,
        "next" => hud.nextBtn,
        "skip" => hud.skipBtn,
        "board" => level.pickup.finishLoading,
        "done" => hud.fireDone,
        "fail" => hud.fireFailed,
        "signin" => () => GameVars.isLoggedIn = true,
        _ => null
    };
    if (command == null)
    {
        // A null command is reported as a missing number for the five words that need one, and as
        // unknown for anything else.
        Console.WriteLine(new[] { "wait", "wheels", "speed", "steer", "park" }.Contains(word[0]) ? "missing number: " + line : "unknown command: " + line);
        continue;
    }
    command();
    // A command that loaded a scene destroyed every object, so the HUD tests false and the host
    // rebuilds whatever level is now loaded.
    if (!level.hud)
    {
        // Build index 1 is the menu, which this host cannot build, so the run ends there.
        if (Application.loadedLevel == 1)
        {
            Console.WriteLine("menu: build index 1 is loaded; the menu is not part of this example");
            break;
        }
        Start(Application.loadedLevelName);
    }
    else Console.WriteLine(State());
}

// Builds the loaded level and runs its first frame, where its scripts start.
void Start(string name)
{
    level = new Level(name);
    // This first frame calls Awake and Start on every active script before any state is printed.
    Engine.Frame(frame);
    Console.WriteLine(State());
}

string State()
{
    DriveScript bus = level.bus;
    controlScript hud = level.hud;
    pickUpPlace pickup = level.pickup;
    // Shows the first active camera, checked in the order main, head, passenger.
    string camera = hud.mainCamera.gameObject.activeSelf ? "main" : hud.headCamera.gameObject.activeSelf ? "head" : pickup.passengerCam.activeSelf ? "passenger" : "none";
    // Once the pickup is destroyed it tests false and prints as gone; until then the line shows
    // the door's last played clip and the farthest passenger's distance from the door point.
    string passengers = pickup ? "door " + (pickup.busDoor.animation.played ?? "shut") + ", passengers "
        + pickup.passengers.Max(p => (p.transform.position - pickup.stepUpDoorPoint.position).magnitude).ToString("0.00") + " from it" : "gone";
    return $"{Application.loadedLevelName} t={Time.timeSinceLevelLoad:0.00} scale={Time.timeScale} audio={(AudioListener.pause ? "paused" : "on")}"
        + $" | gear={bus.CurrentGear} rpm={bus.EngineRPM:0} torque={bus.FrontLeftWheel.motorTorque:0.0} steer={bus.FrontLeftWheel.steerAngle:0.0}"
        + $" grip={bus.FrontLeftWheel.sidewaysFriction.stiffness} drag={bus.GetComponent<Rigidbody>().drag:0.000} brake={bus.FrontLeftWheel.brakeTorque}"
        + $" reverse={level.transmission.sprite == hud.reverseControl} | camera={camera} mirrors={hud.mirrors.gameObject.activeSelf}"
        + $" | hud={hud.hudHolder.animation.played ?? "-"} buttons={(level.buttons[0].interactable ? "on" : "locked")} time=\"{hud.timeText.text}\""
        + $" | pickup: {passengers}; loaded={hud.parkingScript.loadedPassengers}"
        + $" | {hud.parkingScript.nextLevelName} unlocked={PlayerPrefs.GetInt(hud.parkingScript.nextLevelName)} best={PlayerPrefs.GetInt(Application.loadedLevelName + "_time")}";
}
