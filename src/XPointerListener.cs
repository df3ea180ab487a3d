/*
 * Forwards pointer down and pointer up on this UI object to two UnityEvents that can be assigned
 * in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class XPointerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
  /// <summary>
  /// These serializable subclasses let Unity show and store the events in the inspector.
  /// </summary>
  [System.Serializable]
  public class PointerDownEvent : UnityEvent {
  }

  [System.Serializable]
  public class PointerUpEvent : UnityEvent {
  }

  public PointerDownEvent onPointerDown;
  public PointerUpEvent onPointerUp;

  public void OnPointerDown(PointerEventData eventData) {
    onPointerDown.Invoke();
  }

  public void OnPointerUp(PointerEventData eventData) {
    onPointerUp.Invoke();
  }
}
