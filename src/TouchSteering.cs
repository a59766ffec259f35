using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class TouchSteering : MonoBehaviour, IDragHandler, IPointerUpHandler
{
    // How far, in pixels, a drag goes from where it was pressed for a full turn.
    public float fullTurnDistance = 200.0f;
    // -1 is full left, 1 full right.
    public float normalizedTurn;

    public virtual void OnDrag(PointerEventData eventData)
    {
        normalizedTurn = Mathf.Clamp((eventData.position.x - eventData.pressPosition.x) / fullTurnDistance, -1, 1);
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        normalizedTurn = 0;
    }
}
