/*
 * Static input helpers that read real touches first and fall back to the left mouse button. This
 * lets touch-driven code run with a mouse.
 */
using UnityEngine;

public class InputHelper : MonoBehaviour 
{
	public static int touchCount
	{
		get
		{
			return GetTouchCount();
		}
	}
	
	private static int GetTouchCount()
	{
		int count = Input.touchCount;
		
		// With no touches a mouse button held or just let go counts as one touch
		if (count == 0 && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
		{
			count = 1;
		}
		
		return count;
	}
	
	public static TouchPhase GetTouchPhase(int index)
	{
		if (index < Input.touchCount)
		{
			return Input.GetTouch(index).phase;
		}
		else
		{
			// An index past the real touches maps to the mouse. A press frame reports Began ahead
			// of any other state, and no button activity leaves Stationary.
			TouchPhase phase = TouchPhase.Stationary;
			
			if (Input.GetMouseButtonDown(0))
			{
				phase = TouchPhase.Began;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				phase = TouchPhase.Ended;
			}
			else if (Input.GetMouseButton(0))
			{
				phase = TouchPhase.Moved;
			}
			
			return phase;
		}
	}
	
	public static Vector2 GetTouchPosition(int index)
	{
		if (index < Input.touchCount)
		{
			return Input.GetTouch(index).position;
		}
		
		// The mouse position is converted to a Vector2, which drops z.
		return Input.mousePosition;
	}
}
