/*
 * Moves a projectile along its local down axis each frame. It is destroyed outside the GameManager
 * limits or when its lifetime runs out. On trigger contact it ignores its Master and dies on
 * players, obstacles and enemies, spawning a blocked effect chosen by its own tag. It makes
 * Enemy_Player targets die unless its tag is "EBullet".
 */
using UnityEngine;

public enum Direction { NONE, UP, DOWN, LEFT, RIGHT, GUIDED }
public enum neumKIND { NORMAL, ENEMY, MELLEE }


public class Bullet : MonoBehaviour
{
	public GameObject Master;
	public Direction direction;
	public float moveSpeed = 8.0f;
	public float fLifetime; 
	public float fCureentlifetime;
	public float BulletVerticalaxis;
	public neumKIND nKinds;

	public Vector3 TargetPos = Vector3.zero;

	neumKIND bulletkind;



	public void SetDriection(Direction param_dir)
	{
		direction = param_dir;
	}


	// Update is called once per frame
	void Update()
	{
		// Destroy is deferred to the end of the frame, so the rest of Update still runs once.
		if (transform.position.x <= GameManager.me.LeftLimit || transform.position.x >= GameManager.me.RightLimit ||
			transform.position.y > GameManager.me.TopLimit || transform.position.y < GameManager.me.BottomLimit)
			Destroy(gameObject);

		float dist = moveSpeed * Time.deltaTime;

		switch(direction)
		{
		case Direction.UP:
			GetComponent<SpriteRenderer>().transform.eulerAngles = new Vector3(0, 0, 180f);
			break;
		// Movement is along local down, so DOWN needs no rotation.
		case Direction.DOWN:
			break;
		case Direction.LEFT:
			GetComponent<SpriteRenderer>().transform.eulerAngles = new Vector3(0, 0, 270f);
			break;
		case Direction.RIGHT:
			GetComponent<SpriteRenderer>().transform.eulerAngles = new Vector3(0, 0, 90f);
			break;
		

		}

        if (direction == Direction.GUIDED){
            Vector2 v2 = TargetPos - transform.position;
            // Example: with the target straight to the right, Atan2 gives 0 and the angle becomes
            // -270, the same as 90, which turns local down (0,-1) into (1,0).
            float angle = Mathf.Atan2(v2.y, v2.x) * Mathf.Rad2Deg - 270;
            transform.eulerAngles = new Vector3(0,0,angle);
        }

		transform.Translate(Vector2.down * dist);

		fCureentlifetime += Time.deltaTime;
		// A fLifetime of zero or less means the bullet has no time limit.
		if(fLifetime > 0.0f && fLifetime <= fCureentlifetime)
		{
			SoundManager.me.Bulletblock();
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// Skipping the Master keeps a shooter from being hit by its own bullet.
		if(Master != col.gameObject)
		{
			if(col.gameObject.tag == "Player")
			{
				SoundManager.me.Bulletblock();
				Destroy(this.gameObject);
			}
			switch(nKinds)
			{
				case neumKIND.NORMAL:
				case neumKIND.ENEMY:
				{
					if(col.gameObject.tag == "Danger" || col.gameObject.tag == "Wall" || col.gameObject.tag == "Boundary" || 
                        col.gameObject.layer == 10)
					{
                        GameObject TempObj = null;

                        if(tag == "Bullet"){
                            TempObj = GameObject.Instantiate(Singleton<ResourceManager>.Instance.GameObjectSource["P1Gun_blocked"], transform.position, Quaternion.identity);
                        }
                        else if(tag == "P2Bullet"){
                            TempObj = GameObject.Instantiate(Singleton<ResourceManager>.Instance.GameObjectSource["P2Gun_blocked"], transform.position, Quaternion.identity);
                        }

                        // The blocked effect is removed after 1.9 seconds.
                        Destroy(TempObj, 1.9f);

                        SoundManager.me.Bulletblock();

						Destroy(this.gameObject);
					}
					break;
				}
				
				// Melee bullets skip the obstacle check, so walls do not stop them.
				case neumKIND.MELLEE:
					break;
			}

			if(col.gameObject.tag == "Enemy")
			{
				// The Enemy_Player component sits on the parent, so Death is sent there and the
				// kill is counted.
				Enemy_Player enemy = col.gameObject.transform.parent.GetComponent<Enemy_Player>();
                if (enemy != null && tag != "EBullet")
                {
					col.gameObject.transform.parent.gameObject.SendMessage("Death", SendMessageOptions.DontRequireReceiver);
					GameManager.me.KillEnemy++;
				}
				Destroy(this.gameObject);
			}
			else if(col.gameObject.tag == "EEnemy" || col.gameObject.tag == "BEnemy" || col.gameObject.tag == "BatteryHole")
			{
				Destroy(this.gameObject);
			}
		}
	}
}
