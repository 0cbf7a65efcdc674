/*
 * A debug readout that updates UI Text labels every frame. It shows the touched, held and released
 * states of the bottom-left and bottom-right screen sections. It also shows the Tipler's grounded,
 * landed and ducked flags and the pipe collision check. Every Text label, the TiplerController and
 * the JumpThroughCollisionChecker must be assigned, because each one is used every frame without a
 * null check.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputManagerTestScript : MonoBehaviour 
{
	public Text m_leftTouched;
	public Text m_leftHeld;
	public Text m_leftReleased;
	public Text m_rightTouched;
	public Text m_rightHeld;
	public Text m_rightReleased;
	public Text m_isLanded;
	public Text m_isGrounded;
	public Text m_isDucked;
	public Text m_inPipeCollider;

	public TiplerController m_tiplerController;
	public JumpThroughCollisionChecker m_colliderChecker;
	
	private void Update()
	{
		m_leftTouched.text = "Left Touched: " + InputManager.OnSectionTouched(ScreenSection.LeftBottom);
		m_leftHeld.text = "Left Held: " + InputManager.OnSectionHeld(ScreenSection.LeftBottom);
		m_leftReleased.text = "Left Released: " + InputManager.OnSectionReleased(ScreenSection.LeftBottom);
		
		m_rightTouched.text = "Right Touched: " + InputManager.OnSectionTouched(ScreenSection.RightBottom);
		m_rightHeld.text = "Right Held: " + InputManager.OnSectionHeld(ScreenSection.RightBottom);
		m_rightReleased.text = "Right Released: " + InputManager.OnSectionReleased(ScreenSection.RightBottom);
		
		m_isGrounded.text = "Is Grounded: " + m_tiplerController.IsGrounded();
		m_isLanded.text = "Is Landed: " + m_tiplerController.IsLanded;
		m_isDucked.text = "Is Ducked: " + m_tiplerController.IsDucked;

		m_inPipeCollider.text = "In Pipe Collider: " + m_colliderChecker.IgnoreCollision();
	}
}
