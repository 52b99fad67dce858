/*
 * Follows the player vertically only, keeping its own x, fixing z at -3 and clamping y between 0
 * and MaxYPosition.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
	public Transform PlayerObject;

	public float MaxYPosition;
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		Vector3 NewPos = PlayerObject.position;

		NewPos.z = -3;
		NewPos.x = transform.position.x;
		NewPos.y = Mathf.Clamp(NewPos.y, 0, MaxYPosition);


		transform.position = NewPos;
	}
}
