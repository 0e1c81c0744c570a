// Plays the part of Unity's EventTrigger component in the host's scenes: calls the handlers the scene gives it when its
// object is selected (e.g. an input field clearing its placeholder text).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EventTriggers : MonoBehaviour, ISelectHandler
{
    public UnityEvent Select = new UnityEvent();

    public void OnSelect(BaseEventData eventData)
    {
        Select.Invoke();
    }
}
