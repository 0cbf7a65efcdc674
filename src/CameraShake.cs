/*
 * Produces a Perlin-noise camera shake. Each Update while a shake runs, it computes a small x/y
 * offset and passes it to the CameraFollow on the same object, which adds it once in LateUpdate.
 * Magnitude falls linearly to zero over the length unless consistent magnitude is set, and the
 * shake ends when magnitude reaches zero or below. DoCameraShake is ignored while a shake runs,
 * while DoCameraShakeOverride restarts it with new values.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static CameraShake Instance;

    private bool isCameraShake = false;

    private float shakeMagnitude = 3;  
    private float shakeFreq = 5; 
    private float shakeLength = 1;
    private float shakeStartTime = 0;

    
    private bool hasConsistentMagnitude = false;    

    private CameraFollow m_cameraFollow;
	void Awake ()
    {
        Instance = this;
	}

    public void DoCameraShake(float _magnitude, float _frequency, float _length, bool _consistentMagnitude = false)
    {
        if (isCameraShake)
            return;

        StartCameraShake(_magnitude, _frequency, _length, _consistentMagnitude);
    }

    public void DoCameraShakeOverride(float _magnitude, float _frequency, float _length, bool _consistentMagnitude = false)
    {
        StartCameraShake(_magnitude, _frequency, _length, _consistentMagnitude);
    }

    void StartCameraShake(float _magnitude, float _frequency, float _length, bool _consistentMagnitude = false)
    {
        shakeMagnitude = _magnitude;
        shakeFreq = _frequency;
        shakeLength = _length;

        shakeStartTime = Time.time;
        isCameraShake = true;
        hasConsistentMagnitude = _consistentMagnitude;

        // CameraFollow is looked up lazily on this object. CameraFollow.Awake is what adds this
        // component, so both share one object.
        if (m_cameraFollow == null)
        {
            m_cameraFollow = GetComponent<CameraFollow>();
        }
    }

    Vector3 workVector = new Vector3();
    void Update()
    {
        workVector.x = 0;
        workVector.y = 0;

        if (isCameraShake)
        {
            float elaspeTime = calculateCurrentShakeElapseTime();
            // With consistent magnitude the shake never decays; it stops only after
            // TurnConsistentMagnitudeOff lets the decay reach zero.
            float currentMagnitude = hasConsistentMagnitude ? shakeMagnitude : calculateCurrentShakeMagnitude();

            if (currentMagnitude > 0)
            {
                // Noise in 0 to 1 is mapped to -1 to 1 and scaled by magnitude and frame time.
                // Magnitude 15 with noise 0.75 gives 0.5 × 15 × 0.0167 ≈ 0.125 units at 60 fps.
                float xRandom = -1 + Mathf.PerlinNoise(elaspeTime * shakeFreq, 0) * 2;
                float yRandom = -1 + Mathf.PerlinNoise(0, elaspeTime * shakeFreq) * 2;

                workVector.x += (xRandom * currentMagnitude * Time.deltaTime);
                workVector.y += (yRandom * currentMagnitude * Time.deltaTime);
                m_cameraFollow.SetShakeAmount(workVector);
            }
            else
            {
                isCameraShake = false;
            }
        }
    }

    //gradually diminishes
    private float calculateCurrentShakeMagnitude()
    {
        float elaspeTime = calculateCurrentShakeElapseTime();
        // Magnitude 30 over 0.2 s is 15 at 0.1 s and 0 at 0.2 s, which ends the shake.
        float MultiplyFactor = 1 - (elaspeTime / shakeLength);
        return shakeMagnitude * MultiplyFactor;
    }

    private float calculateCurrentShakeElapseTime()
    {
        return Time.time - shakeStartTime;
    }

    public bool GetIsCameraShaking()
    {
        return isCameraShake;
    }

    public void TurnConsistentMagnitudeOff()
    {
        hasConsistentMagnitude = false;
    }
}
