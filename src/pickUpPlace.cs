/*
 * Runs a passenger pick-up stop. Once the parking trigger count reaches 4, it brakes the bus front
 * wheels, swaps to the passenger camera, opens the door and walks the passengers toward the door
 * point each frame. Calling finishLoading closes the door. After 1.3 seconds it restores the main
 * camera, releases the brakes, flags the unload stop as loaded and destroys this stop.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class pickUpPlace : MonoBehaviour
{
    /// <summary>
    /// Loading starts only when this equals exactly 4.
    /// </summary>
    public int parkingTriggerCount;
    /// <summary>
    /// Latches after the first start so startLoading runs once, even while the count stays at 4.
    /// </summary>
    private bool notInside = false;
    public controlScript controllerGui;
    public GameObject[] passengers;
    public bool walkPassengers = false;
    public GameObject bus;
    public GameObject mainCamera;
    public GameObject headCamera;
    private bool setSettings = false;
    public GameObject busDoor;
    public Transform stepUpDoorPoint;
    public GameObject passengerCam;
    public stopPlace unloadPlace;
    public GameObject mirrors;
    public GameObject mirrorsT;
    private bool finished = false;
    
    // Update is called once per frame
    public virtual void Update()
    {
        if (parkingTriggerCount == 4 && notInside == false){
            startLoading ();
            notInside = true;
        }

        if (walkPassengers){
            foreach (GameObject taxiGuy in passengers) {
                if (taxiGuy) {
                    if (!taxiGuy.GetComponent<Rigidbody>()) 
                        taxiGuy.AddComponent<Rigidbody>();

                    taxiGuy.animation.Play("walk");
                    // Moves at most 2.5 units per second and stops on the door point without
                    // overshooting; passengers that are null are skipped.
                    taxiGuy.transform.position = Vector3.MoveTowards(taxiGuy.transform.position ,stepUpDoorPoint.transform.position ,2.5f*Time.deltaTime);
                }
            }
        }
        
    }

    public virtual void startLoading()
    {
        controllerGui.camDisabled = true;
        if (!setSettings){
            mainCamera.SetActive(false);
            headCamera.SetActive(false);
            mirrors.SetActive(false);
            mirrorsT.SetActive(false);
            passengerCam.SetActive(true);
            setSettings = true;
        }
        
        // Holds the bus still while passengers board; waitAnim sets these back to 0.
        controllerGui.FrontLeftWheel.brakeTorque = 1000;
        controllerGui.FrontRightWheel.brakeTorque = 1000;
        busDoor.animation.Play("openDoor");
        walkPassengers = true;
    }

    public virtual void finishLoading()
    {
    
        busDoor.animation.Play("closeDoor");
        StartCoroutine(waitAnim());
    }
    
    private IEnumerator waitAnim()
    {
        if (!finished){   
            // Gives the closing door animation 1.3 seconds before control returns to the driver.
            yield return new WaitForSeconds(1.3f);
            controllerGui.camDisabled = false;
            if(setSettings){
                mainCamera.SetActive(true);
                headCamera.SetActive(false);
                passengerCam.SetActive(false);
                setSettings =false;
            }
            controllerGui.FrontLeftWheel.brakeTorque = 0;
            controllerGui.FrontRightWheel.brakeTorque = 0;
            unloadPlace.loadedPassengers = true;
            finished = true;
            // Removing the stop ends its Update loop, so the passengers stop walking from here on.
            Destroy(this.gameObject);
        }
    }
}
