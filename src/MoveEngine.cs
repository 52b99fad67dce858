/*
 * Moves or turns an object each physics step while the game is in Play. With bMove it slides
 * left/right or up/down at fSpeed units per second; otherwise, with bRotate, it turns about z.
 * inverseDirection reverses either motion, and hitting anything not tagged Player toggles it.
 * bSelfrotate adds a separate spin.
 */
using UnityEngine;

public enum DIRECTION   // 움직이는 물체의 방향선택시 사용 
{
	LeftRight = 0, UpDown, Left, Right
}
public class MoveEngine : InitializeBase
{
	public DIRECTION direction;
	public float fSpeed = 1.0f;
	public float fRot_speed = 6.3f;
	public bool bRotate;
	public bool bMove;
	public bool bSelfrotate;
	public bool inverseDirection;
	public Vector3 v3InitPos;

	bool InitRotate;
	bool InitMove;
	Vector3 v3PrePos;
	Quaternion preQua;
	void Awake()
	{
		// 물리 중력 X
		if (GetComponent<Rigidbody2D>())
			GetComponent<Rigidbody2D>().gravityScale = 0;

		v3InitPos = gameObject.transform.position;
	}
	public override void InitializeStart()
	{
		gameObject.transform.position = v3InitPos;
	}
	void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.collider.tag != "Player")
		{
			if (bMove)
			{
				// A collision with no movement since the last bounce is ignored, so touching the
				// same wall again while stuck does not flip the direction back.
				if (v3PrePos == transform.position)
				{
					return;
				}
				v3PrePos = transform.position;
			}
			if (bRotate)
			{
				if (preQua == transform.rotation)
				{
					return;
				}
				preQua = transform.rotation;
			}
			inverseDirection = !inverseDirection;
		}
	}
	void FixedUpdate()  //프레임 판단없이 일정 시간에 함
	{
		if (Singleton<GameManager>.Instance.GS == GameState.Play)
		{
			if (bSelfrotate) // 자신 회전
			{
				Vector3 rot = transform.localEulerAngles;
				// Adds fRot_speed degrees per step without time scaling, so the spin rate follows
				// the physics step rate.
				rot.z += fRot_speed;
				transform.localEulerAngles = rot;
			}
			if (bMove)
			{
				// Inside FixedUpdate, deltaTime is the fixed step; fSpeed 1 with a 0.02 second
				// step moves 0.02 units.
				float speed = fSpeed * Time.deltaTime;
				// Left and Right do nothing in move mode, and LeftRight and UpDown do nothing in
				// rotate mode.
				switch (direction)
				{
					case DIRECTION.LeftRight:
						// 좌 우
						if (inverseDirection)
						{
							transform.Translate(Vector3.right * speed);
						}
						else
						{
							transform.Translate(Vector3.left * speed);
						}
						break;
					case DIRECTION.UpDown:
						// 상 하 
						if (inverseDirection)
						{
							transform.Translate(Vector3.down * speed);
						}
						else
						{
							transform.Translate(Vector3.up * speed);
						}
						break;
				}
			}
			else if (bRotate)
			{
				float speed = fSpeed * Time.deltaTime;
				switch (direction)
				{
					case DIRECTION.Left:
						if (inverseDirection)
						{
							transform.Rotate(Vector3.forward * speed * -1);
						}
						else
						{
							transform.Rotate(Vector3.forward * speed);
						}

						break;
					case DIRECTION.Right:
						if (inverseDirection)
						{
							transform.Rotate(Vector3.forward * speed);
						}
						else
						{
							transform.Rotate(Vector3.forward * speed * -1);
						}

						break;
				}
			}
		}
	}
}
