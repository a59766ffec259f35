/*
 * An empty component that the level puts on both cameras; finishing a level removes it.
 */
using UnityEngine;

[System.Serializable]
public class cameraRotation : MonoBehaviour
{
}
