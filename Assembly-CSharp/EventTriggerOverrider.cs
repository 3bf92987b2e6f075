/*
 * Forwards pointer down and up events from Unity's EventSystem to PointerDown and PointerUp on the
 * ButtonController of the same GameObject, looking it up anew on every event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerOverrider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    // Use this for initialization
    void Start () {
	
	}

	public void OnPointerDown(PointerEventData eventData)
	{
        GetComponent<ButtonController>().PointerDown();
    }

	public void OnPointerUp(PointerEventData eventData)
	{
        GetComponent<ButtonController>().PointerUp();
    }
}
