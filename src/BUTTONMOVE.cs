/*
 * Press-and-hold button: onClick fires on press and again every second while held, until the
 * pointer is released or leaves the button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class BUTTONMOVE : MonoBehaviour, IPointerUpHandler, IPointerExitHandler, IPointerDownHandler
{
	public UnityEvent onClick;

	float last;
	bool click;

	public void OnPointerDown(PointerEventData eventData)
	{
		click = true;
		command();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		click = false;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		click = false;
	}

	void command ()
	{
		onClick.Invoke ();
		// Repeats are timed from the last invoke.
		last = Time.time;
	}

	void Update ()
	{
		if (click && (Time.time - last) >= 1)
			command ();
	}
}
