/*
 * Runs a bonus cannon in three stages, all driven from Update. First, once the enter detector
 * reports the Tipler, it hands the cannon object to TiplerController and plays the load animation
 * and sound. After RotateTowardsAngle is called, it swings the cannon to the launch angle and
 * fires once on arrival. Half a second after firing, it plays the cannon voice line. Bool flags
 * make each stage happen only once.
 */
using UnityEngine;

public class BonusCannonPipe : PipeBase
{
    public Animator m_animator;

    public TiplerDetector m_tiplerEnterCannonDetector;

    public GameObject m_cannonObject;

    private bool m_tiplerHasEntered;

    public float m_launchAngle = -45.0f;
    public GameObject m_cannonLaunchPos;

    private bool m_doRotate;

    private float m_rotateTime = 0.5f;

    private Vector3 m_targetEulerAngle = new Vector3();

    //Local Memory
    private float m_startTime;

    private bool m_hasFired;

    public ParticleSystem[] m_smokeParticles;

    public SFXPlayer m_cannonLoadSFX;
    public SFXPlayer m_cannonLaunchSFX;

    private bool m_hasPlayedVO;
	private float m_timeSinceFired = 0.0f;

    private GameUIController m_gameUI;

    void Start()
    {
        m_gameUI = Object.FindObjectOfType<GameUIController>();
    }

    // Update is called once per frame
    void Update()
    {
        // The flag latches, so the detector staying true on later frames does not reload the
        // cannon.
        if (m_tiplerEnterCannonDetector.TiplerInside && !m_tiplerHasEntered)
        {
            m_tiplerHasEntered = true;
            TiplerController.instance.TiplerInBonusCannon(m_cannonObject);
          
            m_animator.SetBool("HasTipler", true);

            m_cannonLoadSFX.PlayClip();
        }

        if (m_doRotate)
        {
            //Rotate towards target pos
            float percent = (Time.realtimeSinceStartup - m_startTime) / m_rotateTime;

            // Vector3.Lerp clamps percent to 1, so on later frames the cannon stays at the target
            // angle. The swing starts from zero, not from the cannon's current angle.
            m_cannonObject.transform.eulerAngles = Vector3.Lerp(Vector3.zero, m_targetEulerAngle, percent);

            if (percent >= 1.0f)
            {
                //Hit target pos
                if (!m_hasFired)
                {
                    TiplerController.instance.LaunchTiplerFromBonusCannon(m_cannonLaunchPos, m_cannonLaunchPos);

                    for (int x = 0; x < m_smokeParticles.Length; ++x)
                    {
                        m_smokeParticles[x].Play();
                    }

                    m_cannonLaunchSFX.PlayClip();

                    if (iOSHapticController.instance != null)
                    {
                        iOSHapticController.instance.TriggerImpactHeavy();
                    }
                    
                    m_hasFired = true;

                    m_gameUI.m_multiplierText.gameObject.SetActive(true);

                    AudioManager.instance.PlayBGMTrack("BONUS_LOOP");
                }
            }
        }

        if (m_hasFired && !m_hasPlayedVO)
        {
			// Uses scaled time, unlike the swing, so this 0.5 s delay stretches with
			// Time.timeScale.
			m_timeSinceFired = m_timeSinceFired + Time.deltaTime;

			if(m_timeSinceFired > 0.5f)
            {
            	VOManager.instance.PlayCannonVO();
                m_hasPlayedVO = true;
            }
        }
    }

    public void RotateTowardsAngle()
    {
        m_startTime = Time.realtimeSinceStartup;
        m_doRotate = true;

        // Only z is set; x and y of the target stay zero.
        m_targetEulerAngle.z = m_launchAngle;
    }
}
