/*
 * Requests 60 frames per second from the engine when this object awakes.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	void Awake()
	{
		Application.targetFrameRate = 60;
	}
}
