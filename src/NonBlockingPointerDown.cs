/*
 * Fires its UnityEvent on pointer down rather than on click, unless the optional linked button is
 * set and not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class NonBlockingPointerDown : MonoBehaviour, IPointerDownHandler
{
	public UnityEvent myUnityEvent;

    public Button m_legacyButton;

	public void OnPointerDown(PointerEventData eventData)
	{
        if(m_legacyButton != null
            && !m_legacyButton.interactable)
        {
            return;
        }


        myUnityEvent.Invoke ();
	}
}
