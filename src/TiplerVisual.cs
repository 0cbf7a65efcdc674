/*
 * Drives the character's visuals in answer to controller calls: a water splash picked by level
 * theme, and animator bools for ducking, jumping, slamming, boosting, pain and smiling. Pop
 * disables the animator, marks Tipler dead and pops the body pieces, while FireDeath and
 * ElectricDeath show extra piece sets; ResetDeath undoes all three.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TiplerVisual : MonoBehaviour {

	public TiplerController m_tiplerController;

	public Animator m_tiplerAnimator;

	public static TiplerVisual instance; 
	
	/// <summary>
	/// Set in Start; Scifi and Christmas reuse the tropical splash, and only these five themes
	/// assign it.
	/// </summary>
	ParticleSystem m_waterSplash;

	public ParticleSystem m_waterSplashTropical;
	public ParticleSystem m_waterSplashHell;
	public ParticleSystem m_waterSplashNuclear;
	
	public BodyPiece[] m_bodyPieces;
	
	public GameObject[] m_flamePieces;
	public GameObject[] m_electricPieces;

	void Awake (){
		instance = this;
	}

	// Use this for initialization
	void Start () {

		//choose water splash by level
		switch(LevelDatabase.instance.GetLevelDataForActiveScene().Value.LevelTheme){

			case LevelTheme.Tropical:
				m_waterSplash = m_waterSplashTropical;
				break;
			case LevelTheme.Nuclear:
				m_waterSplash = m_waterSplashNuclear;
				break;
			case LevelTheme.Hell:
				m_waterSplash = m_waterSplashHell;
				break;
			case LevelTheme.Scifi:
				m_waterSplash = m_waterSplashTropical;
				break;
			case LevelTheme.Christmas:
				m_waterSplash = m_waterSplashTropical;
				break;
			

		}
		
		m_waterSplash.gameObject.SetActive(true);

	}
	
	// Update is called once per frame
	void Update () {


		//check for visual ducking
		bool isDucking = m_tiplerController.IsDucked;
		//I don't want duck animation while in the air
		if(!m_tiplerController.IsLanded)
			isDucking = false;

		//if it does not match the animator bool then run it
		if(m_tiplerAnimator.GetBool("isDucked") != isDucking){
			// Written only when the value differs, and ducking is forced off while Tipler is not
			// landed, so ducking in the air keeps the bool false.
			m_tiplerAnimator.SetBool("isDucked", isDucking);
		}

	}

	public void Land(){

		// Each landing emits 10 splash particles at once and clears the jump, slam and in-air
		// bools; isBoosting is cleared only by Reset.
		m_waterSplash.Emit(10);

		//turn off the animator stuff it if needed
		m_tiplerAnimator.SetBool("isButtSlam", false);
		m_tiplerAnimator.SetBool("isJump", false);
		m_tiplerAnimator.SetBool("inAir", false);
	
	}


	public void LeftGround(){
		m_tiplerAnimator.SetBool("inAir", true);	
	}

	public void SetJumped(){
		m_tiplerAnimator.SetBool("isJump", true);	
	}

	public void SetButtSlam(){
		m_tiplerAnimator.SetBool("isButtSlam", true);	
	}

	public void SetBoosting(){
		m_tiplerAnimator.SetBool("isBoosting", true);	
	}
	
	public void Reset(){
		m_tiplerAnimator.SetBool("isBoosting", false);	
		m_tiplerAnimator.SetBool("isButtSlam", false);	
	}

	public void Smile(){
		m_tiplerAnimator.SetBool("isSmiling", true);	
		// Each call starts its own delayed reset, so an earlier call can clear the bool early:
		// Smile at 0s and again at 1s clears it at 1.5s, only 0.5s after the second call.
		StartCoroutine(TurnBoolOffAfterDelay("isSmiling", 1.5f)); 

	}

	public void Hulk(){
		// A zero-length cross-fade switches straight to the named state; TurnHulkOff does the same
		// for the Pain state.
		m_tiplerAnimator.CrossFade("Hulk Head", 0);
	}

	public void TurnHulkOff(){
		m_tiplerAnimator.CrossFade("Pain", 0);
	}

	IEnumerator TurnBoolOffAfterDelay(string boolName, float time){
		yield return new WaitForSeconds(time);
		
		m_tiplerAnimator.SetBool(boolName, false);
	}	

	/// <summary>
	/// The animator is switched off before the pieces pop, and only ResetDeath switches it back on.
	/// </summary>
	public void Pop(){

		//turn off and pieces
		m_tiplerAnimator.enabled = false;

		//Alert controller
		TiplerController.instance.SetTiplerDead(true);

		CameraFollow.instance.m_screenXPercentage = 0.5f;

		//turn off normal set
		for (int i = 0; i < m_bodyPieces.Length; i++) {
			m_bodyPieces[i].Pop();
		}
	}

	public void FireDeath(){
		ToggleFlamePieces(true);
	}

	public void ElectricDeath(){
		ToggleElectricPieces(true);
	}

	public void InPain(){
		m_tiplerAnimator.SetBool("isPain", true);
	}

	public void PainOver(){
		m_tiplerAnimator.SetBool("isPain", false);
	}

	public void SetNotOnFire(){
		ToggleFlamePieces(false);
	}


	void ToggleFlamePieces(bool on){

		//turn on normal set
		for (int i = 0; i < m_flamePieces.Length; i++) {
			m_flamePieces[i].SetActive(on);
		}
	}

	public void ToggleElectricPieces(bool on){

		//turn on normal set
		for (int i = 0; i < m_electricPieces.Length; i++) {
			m_electricPieces[i].SetActive(on);
		}
	}
	
	/// <summary>
	/// Undoes Pop, FireDeath and ElectricDeath, but leaves the controller's dead flag as it is.
	/// </summary>
	public void ResetDeath(){

		m_tiplerAnimator.enabled = true;

		TurnHulkOff();

		//turn on body set
		for (int i = 0; i < m_bodyPieces.Length; i++) {
			m_bodyPieces[i].Reset();
		}	

		ToggleFlamePieces(false);
		ToggleElectricPieces(false);
	}
}
