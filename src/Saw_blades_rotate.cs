using UnityEngine;

public class Saw_blades_rotate : MonoBehaviour
{
	public float rot_speed;
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

		Vector3 NewR = transform.localEulerAngles;
		// Degrees are added every rendered frame, so the spin rate follows frame rate.
		NewR.z += rot_speed;
		transform.localEulerAngles = NewR;
	}
}
