/*
 * Runs the mini-game. Falling coins spawn at random x along the top edge of the camera view.
 * Sections are swapped each time a section is cleared, drawing from easy, then medium, then hard
 * pools without repeats. Each swap raises the score multiplier shown in the game UI. A smoke
 * effect shown on each swap is hidden by a coroutine near the end of its animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiniGameController : MonoBehaviour {

	/// <summary>
	/// Pools of section objects. Each chosen piece is removed from the working copy, so none
	/// repeats within a tier.
	/// </summary>
	public GameObject[] m_easySections;
	public GameObject[] m_mediumSections;
	public GameObject[] m_hardSections;

	public bool m_debugDontChangeSection;

	public GameObject m_activePiece;

	public GameObject m_endPiece;

	/// <summary>
	/// 0 is easy, 1 is medium, 2 is hard; it only ever increases.
	/// </summary>
	int difficulty;

	public int m_easySectionCount;
	public int m_mediumSectionCount;
	/// <summary>
	/// Cumulative across tiers; the medium threshold adds the easy count.
	/// </summary>
	int m_sectionsCleared;

	List<GameObject> m_currentPieces = new List<GameObject>();

	public float m_delayBetweenCoins = 1f;
	float m_time;

	/// <summary>
	/// Viewport points at the top-right and top-left corners; their z is filled in with a depth
	/// before conversion.
	/// </summary>
	Vector3 m_maxVector = new Vector3(1, 1, 0);
	Vector3 m_minVector = new Vector3(0, 1, 0);
	Camera m_camera;

	int m_multiplier = 1;

	public int Multiplier { get { return m_multiplier; } }

	WaitForEndOfFrame m_waitForFrame = new WaitForEndOfFrame();

    // Smoke for change section feature
    public GameObject m_appearSmokes;
    public Animator m_smokeAnimator;

	GameUIController m_gameUIController;
	// Use this for initialization
	void Start ()
    {
		// The first pool copied is easy; the current active piece is set in the inspector.
		UpdateActivePieceList(m_easySections);

		// Preallocates 60 pooled coins, which Update reuses.
		PoolManager.instance.CreatePool<FallingCoin>("FallingCoin", 60);

		m_camera = Camera.main;
		m_gameUIController = FindObjectOfType<GameUIController>();
		m_gameUIController.m_multiplierText.gameObject.SetActive(true);
    }

	void UpdateActivePieceList(GameObject[] pieces)
	{
		m_currentPieces.Clear();

		for(int i = 0; i < pieces.Length; i++)
		{
			m_currentPieces.Add(pieces[i]);
		}
	}
	
	// Update is called once per frame
	void Update ()
    {
		m_time += Time.deltaTime;
		if(m_time > m_delayBetweenCoins)
		{
			// Uses the camera's negated z as the viewport depth, which reaches world z of zero for
			// a camera on negative z looking along +z.
			m_maxVector.z = -m_camera.transform.position.z;
			m_minVector.z = -m_camera.transform.position.z;

			Vector3 max = m_camera.ViewportToWorldPoint(m_maxVector);
			Vector3 min = m_camera.ViewportToWorldPoint(m_minVector);
			FallingCoin fallableCoin = PoolManager.instance.GetObject<FallingCoin>();
			fallableCoin.m_reuse = true;
			Vector3 pos = max;
			// Random x between the left and right edges, at the top edge's height.
			pos.x = min.x + UnityEngine.Random.Range(0, max.x - min.x);
			fallableCoin.transform.position = pos;
			fallableCoin.Reset();
			fallableCoin.gameObject.SetActive(true);
			// Keeps the overshoot instead of resetting: delay 1 and elapsed 1.03 leaves 0.03.
			m_time %= m_delayBetweenCoins;
		
		}
	}

	public void SectionCleared()
	{
		if(!m_debugDontChangeSection)
		{
			m_sectionsCleared++;
			if(difficulty == 0)
			{
				// Parsed as (count set and cleared past it) or pool empty. With an easy count of 3
				// the tier rises on the 4th clear; with 0 it rises only once the easy pool runs
				// out.
				if(m_easySectionCount != 0 && m_sectionsCleared > m_easySectionCount || m_currentPieces.Count == 0)
				{
					difficulty++;
					UpdateActivePieceList(m_mediumSections);
				}
			}
			else if(difficulty == 1)
			{
				// Threshold is cumulative: easy 3 and medium 2 move to hard on the 6th clear.
				if(m_mediumSectionCount != 0 && m_sectionsCleared > m_mediumSectionCount + m_easySectionCount || m_currentPieces.Count == 0)
				{
					difficulty++;
					UpdateActivePieceList(m_hardSections);
				}
			}
			else if(difficulty == 2)
			{
				// When hard runs out, the end piece replaces the active one and stays, since no
				// pool refills.
				if(m_currentPieces.Count == 0)
				{
                    m_appearSmokes.SetActive(true);

					m_activePiece.SetActive(false);
					m_activePiece = m_endPiece;
					m_activePiece.SetActive(true);
					m_multiplier++;
					m_gameUIController.SetMultiplierText(m_multiplier);
					StartCoroutine(TurnOffSmokeafterDelay());

                    
				}
			}

			// Runs after any tier change above, so the first piece of the new tier is picked on
			// the same clear.
			if(m_currentPieces.Count > 0)
			{
                m_appearSmokes.SetActive(true);
				m_activePiece.SetActive(false);

				int rand = UnityEngine.Random.Range(0, m_currentPieces.Count);
				m_activePiece = m_currentPieces[rand];
				m_activePiece.SetActive(true);
				// Removing the shown piece keeps it from being picked again in this tier.
				m_currentPieces.Remove(m_activePiece);

                StartCoroutine(TurnOffSmokeafterDelay());

                m_multiplier++;
				m_gameUIController.SetMultiplierText(m_multiplier);
			}
		}
	}

    /// <summary>
    /// Polls layer 0 of the smoke animator each end of frame until its normalised time reaches
    /// 0.85, then hides the smoke.
    /// </summary>
    private IEnumerator TurnOffSmokeafterDelay()
    {
		// Wait till the last part of the animation to disable object
		while(m_smokeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.85f)
		{
			yield return m_waitForFrame;
		}

        // Turn off smoke
        m_appearSmokes.SetActive(false);
    }
}
