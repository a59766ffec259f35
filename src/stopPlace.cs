using UnityEngine;

[System.Serializable]
public class stopPlace : MonoBehaviour
{
    // Set by the pickup once its passengers are on the bus.
    public bool loadedPassengers;
    // The scene name of the level after this one.
    public string nextLevelName;
}
