/*
 * Flashes a bonus-round label through random colours while the Tipler is inside this trigger.
 * Entering during play, outside gambling scenes, stops voice-over, shows the text object and plays
 * a sound. Exiting makes the text transparent and cross-fades to the out animation. Timing uses
 * realtimeSinceStartup, so it ignores time scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusRoundText : MonoBehaviour 
{

	public GameObject m_textObj;
	public Text m_text;
	private float m_delay= 0.05f;
	
	private float m_lastColorChangeTime;
	private Color m_workColor = new Color(0f, 0f, 0f, 1f);
	public Animator m_animator;
	public SFXPlayer m_sfx;
	
	private void Awake()
	{
		ChooseNewColor();
	}
	
	private void ChooseNewColor()
	{
		m_workColor.r = Random.Range(0f, 1f);
		m_workColor.g = Random.Range(0f, 1f);
		m_workColor.b = Random.Range(0f, 1f);
		m_lastColorChangeTime = Time.realtimeSinceStartup;
	}
	
	private void Update()
	{
		if (m_textObj.activeInHierarchy)
		{
			// A new target colour is picked every m_delay (0.05 s). Between picks the text lerps
			// toward it, e.g. 0.025 s after a pick gives factor 0.5.
			if (Time.realtimeSinceStartup - m_lastColorChangeTime > m_delay)
			{
				ChooseNewColor();
			}
			else
			{
				// Visibility follows the Playing state, but it is refreshed only on frames that
				// don't pick a colour.
				m_text.enabled = (LevelController.instance.LevelState == LevelController.LevelStates.Playing);
				m_text.color = Color.Lerp(m_text.color, m_workColor, (Time.realtimeSinceStartup - m_lastColorChangeTime) / m_delay);
			}
		}
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!LevelController.instance.IsGamblingScene && LevelController.instance.LevelState == LevelController.LevelStates.Playing && PhysicHelper.ColliderIsTipler(other))
		{
			VOManager.instance.StopVO();
			m_textObj.SetActive(true);
			m_sfx.PlayClip(false);
		}
	}
	
	private void OnTriggerExit2D(Collider2D other)
	{
		if (!LevelController.instance.IsGamblingScene && LevelController.instance.LevelState == LevelController.LevelStates.Playing && PhysicHelper.ColliderIsTipler(other))
		{
			// ChooseNewColor never touches alpha, so every later target colour also stays
			// transparent.
			m_workColor.a = 0f;
			m_text.color = m_workColor;
			m_animator.CrossFade("BonusRoundTextOut", 0f);
		}
	}
}
