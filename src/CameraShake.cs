using UnityEngine;

/// <summary>
/// Jitters the camera around its current position while On is set and hands movement back to
/// CameraScript once it turns off.
/// </summary>
public class CameraShake : MonoBehaviour {

    // Transform of the camera to shake. Grabs the gameObject's transform
    // if null.
    public Transform camTransform;

    // Whether the camera should shake.
    public bool On;
	private int OnInt;

    // Amplitude of the shake. A larger value shakes the camera harder.
    private float shakeAmount = 0.4f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;
	CameraScript cs;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent<Transform>();
        }

		cs = camTransform.GetComponent<CameraScript> ();
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
		if (!Singleton<GameManager>.Instance.PlayerAndMeleeAttackerMoveOff) {
			// cs.cameraMove is cleared every shaking frame and set back only once; OnInt stops
			// later frames from forcing it on again.
			if (On == true) {
				cs.cameraMove = false;
				
                // Offsets add up from frame to frame, so the camera drifts rather than returning
                // to originalPos.
                camTransform.localPosition = camTransform.localPosition + Random.insideUnitSphere * shakeAmount;
		
		        OnInt = 0;
	        } else if (On == false && OnInt == 0) {
				OnInt = 1;
				cs.cameraMove = true;
			}
		}
    }
}
