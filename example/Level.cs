// One level as its scene would hold it, for the example host and the tests: the bus with four wheels,
// its rigidbody and centerMass; the HUD and its buttons; the cameras and mirrors; the pickup with its
// passengers, door and door point; the stop.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Level
{
    public DriveScript bus;
    public controlScript hud;
    public TouchSteering steering;
    public pickUpPlace pickup;
    public stopPlace stop;
    public Image transmission;
    public Button[] buttons;

    // name is a scene name such as level3; its stop leads to the next level.
    public Level(string name)
    {
        // The build settings: the start scene, the menu at build index 1, then the levels.
        if (Application.levels.Count == 0)
            Application.levels.AddRange(new[] { "start", "menu" }.Concat(Enumerable.Range(1, 15).Select(i => "level" + i)));
        Application.LoadLevel(name);

        GameObject body = new GameObject("bus");
        body.AddComponent<Rigidbody>();
        bus = body.AddComponent<DriveScript>();
        bus.FrontLeftWheel = Make("FrontLeftWheel").AddComponent<WheelCollider>();
        bus.FrontRightWheel = Make("FrontRightWheel").AddComponent<WheelCollider>();
        bus.BackLeftWheel = Make("BackLeftWheel").AddComponent<WheelCollider>();
        bus.BackRightWheel = Make("BackRightWheel").AddComponent<WheelCollider>();
        bus.GearRatio = new[] { 4.3f, 2.5f, 1.6f, 1.1f };
        bus.centerMass = Make("centerMass").transform;
        bus.centerMass.localPosition = new Vector3(0, -0.6f, 0.4f);
        bus.steeringInput = steering = Make("steeringWheel").AddComponent<TouchSteering>();

        buttons = new[] { "btn_transmission", "btn_gas", "btn_brake", "btn_camera", "btn_pause" }
            .Select(n => new GameObject(n) { tag = "controlButton" }.AddComponent<Button>()).ToArray();
        transmission = buttons[0].gameObject.AddComponent<Image>();
        transmission.sprite = new Sprite();
        bus.ingame = hud = Make("HUD").AddComponent<controlScript>();
        hud.vehicle = bus;
        hud.FrontLeftWheel = bus.FrontLeftWheel;
        hud.FrontRightWheel = bus.FrontRightWheel;
        hud.hudHolder = Make("hudHolder");
        hud.hudHolder.AddComponent<Animation>().clip = new AnimationClip { length = 1 };
        hud.reverseControl = new Sprite();
        hud.timeText = Make("timeText").AddComponent<Text>();
        hud.mainCamera = Make("mainCamera").AddComponent<Camera>();
        hud.headCamera = Make("headCamera", false).AddComponent<Camera>();
        hud.mainCamera.gameObject.AddComponent<cameraRotation>();
        hud.headCamera.gameObject.AddComponent<cameraRotation>();
        hud.mirrors = Make("mirrors", false).transform;
        hud.mirrorsT = Make("mirrorsT", false).transform;
        hud.parkingScript = stop = Make("stop").AddComponent<stopPlace>();
        stop.nextLevelName = "level" + (int.Parse(name.Substring(5)) + 1);

        pickup = Make("pickup").AddComponent<pickUpPlace>();
        pickup.controllerGui = hud;
        pickup.bus = body;
        pickup.mainCamera = hud.mainCamera.gameObject;
        pickup.headCamera = hud.headCamera.gameObject;
        pickup.mirrors = hud.mirrors.gameObject;
        pickup.mirrorsT = hud.mirrorsT.gameObject;
        pickup.passengerCam = Make("passengerCam", false);
        pickup.busDoor = Make("busDoor");
        pickup.busDoor.AddComponent<Animation>();
        pickup.stepUpDoorPoint = Make("doorPoint").transform;
        pickup.unloadPlace = stop;
        // Three passengers, each 5 units from the door.
        pickup.passengers = new[] { new Vector3(5, 0, 0), new Vector3(0, 0, 5), new Vector3(3, 0, 4) }.Select(at =>
        {
            GameObject passenger = Make("passenger");
            passenger.AddComponent<Animation>();
            passenger.transform.position = at;
            return passenger;
        }).ToArray();
    }

    static GameObject Make(string name, bool active = true)
    {
        GameObject made = new GameObject(name);
        made.SetActive(active);
        return made;
    }
}
