using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The panel's button; while it is held a click does not charge the gun.
/// </summary>
public class GlobalPanelScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool pressed;

    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
    }

    public bool IsDramemexPressed()
    {
        return pressed;
    }
}
