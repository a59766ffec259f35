using UnityEngine;

[System.Serializable]
public class DriveScript : MonoBehaviour
{
    public WheelCollider FrontLeftWheel;
    public WheelCollider FrontRightWheel;
    public WheelCollider BackLeftWheel;
    public WheelCollider BackRightWheel;
    public float [] GearRatio;
    public int CurrentGear;
    public int gasInput;
    public bool brakeInput;
    public TouchSteering steeringInput;
    public controlScript ingame;

    public Transform centerMass;
    public float EngineTorque = 600.0f;
    public float MaxEngineRPM = 3000.0f;
    public float MinEngineRPM = 1000.0f;
    public float EngineRPM;

    // Use this for initialization
    public virtual void Awake()
    {
        // A value of -1 keeps the screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = -1;
    }

    public virtual void Start()
    {
        // localPosition is relative to the parent, so it matches the rigidbody's own space only
        // when centerMass is a direct child of the bus.
        GetComponent<Rigidbody>().centerOfMass = centerMass.localPosition;
    }

    public virtual void Update()
    {
        // This reads the angle set on the previous frame. Grip drops to 1 while the wheels are
        // turned either way; a zero angle keeps stiffness 20.
        if (FrontLeftWheel.steerAngle != 0){
            WheelFrictionCurve tmp2 = FrontLeftWheel.sidewaysFriction;
            tmp2.stiffness = 1;
            FrontLeftWheel.sidewaysFriction = tmp2;
            tmp2 = FrontRightWheel.sidewaysFriction;
            tmp2.stiffness = 1;
            FrontRightWheel.sidewaysFriction = tmp2;
            
            tmp2 = BackLeftWheel.sidewaysFriction;
            tmp2.stiffness = 1;
            BackLeftWheel.sidewaysFriction = tmp2;
            
            tmp2 = BackRightWheel.sidewaysFriction;
            tmp2.stiffness = 1;
            BackRightWheel.sidewaysFriction = tmp2;
            
        }else{
            WheelFrictionCurve tmp3 = FrontLeftWheel.sidewaysFriction;
            tmp3.stiffness = 20;
            FrontLeftWheel.sidewaysFriction = tmp3;
            
            tmp3 = FrontRightWheel.sidewaysFriction;
            tmp3.stiffness = 20;
            FrontRightWheel.sidewaysFriction = tmp3;
            
            tmp3 = BackLeftWheel.sidewaysFriction;
            tmp3.stiffness = 20;
            BackLeftWheel.sidewaysFriction = tmp3;
            
            tmp3 = BackRightWheel.sidewaysFriction;
            tmp3.stiffness = 20;
            BackRightWheel.sidewaysFriction = tmp3;
        }

        // Drag rises with speed, e.g. 20 m/s gives a drag of 0.5.
        GetComponent<Rigidbody>().drag = GetComponent<Rigidbody>().velocity.magnitude / 40;
        // CurrentGear must stay a valid index into GearRatio. E.g. wheels at 200 rpm in a gear
        // with ratio 5 give 1000 engine rpm.
        EngineRPM = (FrontLeftWheel.rpm + FrontRightWheel.rpm) / 2 * GearRatio[CurrentGear];
        ShiftGears();
        
        // finally set the values of the wheel controllers
        // the torque is multiplied by the current gear's ratio, so that when the car is in a low gear
        // the torque is high, and vice versa. This is a very simple method of doing this, but it works quite well
        FrontLeftWheel.motorTorque = EngineTorque * GearRatio[CurrentGear] * gasInput;
        // Only the front wheels are driven.
        FrontRightWheel.motorTorque = EngineTorque * GearRatio[CurrentGear] * gasInput;
        
        // A turn input of -1 to 1 maps to -45 to 45 degrees.
        FrontLeftWheel.steerAngle = 45 * steeringInput.normalizedTurn;
        FrontRightWheel.steerAngle = 45 * steeringInput.normalizedTurn;     
    }
    
    public virtual void ShiftGears()
    {
        // this function shifts the gears of the vehicle, it loops through all the gears, checking which will make
        // the engine RPM fall within the desired range. The gear is then set to this "appropriate" value.
        int AppropriateGear = CurrentGear;

        if (EngineRPM >= MaxEngineRPM) {
            // The first index that fits wins, so GearRatio is expected in falling order with the
            // lowest gear first. Only the front-left wheel is checked.
            for (int i = 0; i < GearRatio.Length; i ++) {
                if (FrontLeftWheel.rpm * GearRatio [i] < MaxEngineRPM ) {
                    AppropriateGear = i;
                    break;
                }
            }
            
            CurrentGear = AppropriateGear;
        }
        
        if (EngineRPM <= MinEngineRPM) {
            // Searching from the last index picks the highest gear that still keeps the engine
            // above the minimum.
            for (int j = GearRatio.Length-1; j >= 0; j --) {
                if (FrontLeftWheel.rpm * GearRatio [j] > MinEngineRPM ) {
                    AppropriateGear = j;
                    break;
                }
            }
            
            CurrentGear = AppropriateGear;
        }
    }
}
