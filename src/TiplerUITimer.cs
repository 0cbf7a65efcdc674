/*
 * Shows or hides a timer canvas; showing it empties the bar, and UpdateTimerValue sets the bar's
 * fill fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class TiplerUITimer : MonoBehaviour {

	public GameObject m_canvasObject;

	public Image m_timerBarImage;

	public void ShowTimer(){

		m_canvasObject.SetActive(true);

		UpdateTimerValue(0);
	}

	public void HideTimer(){
		m_canvasObject.SetActive(false);
	}

	public void UpdateTimerValue(float perc){
		m_timerBarImage.fillAmount = perc;
	}
}
