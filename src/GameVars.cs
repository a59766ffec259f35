using UnityEngine;

[System.Serializable]
public class GameVars : MonoBehaviour
{
    // Static, so they outlive a level.
    public static bool isLoggedIn;
    public static int timesFailed;
}
