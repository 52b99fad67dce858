/*
 * Runs a turret that, during GameState.Play and after a start delay, fires a bullet every
 * fFireDelay seconds with a rotation set by Tower_direction. Its tag picks red (Enemy) or yellow
 * (EEnemy) sprites and decides which child objects show. DisableTower takes one Hp per call. At
 * zero it swaps in a broken sprite, counts a kill and stops firing. Yellow towers take hits from
 * bullets and also break their linked tower. InitializeStart restores the starting state,
 * including Hp.
 */
using UnityEngine;

public class Tower : InitializeBase
{
	public Direction Tower_direction;
	public Vector3 TowergunPos;
	public GameObject bulletobj;
	public float fCureentDelay;
	float NextFireDelay;
	public float fFireDelay = 3;
	public bool bToweralive = false;
    public float fBeginFireDelayTime;
    float fDeltaTimeForbeginFire;
    public GameObject ConnectionObj;

    public Transform tower_energy_Fx;

    public int Hp = 1;
    int InitHp;

    private void Start()
    {
        // Keeps the inspector Hp so InitializeStart can restore it; that restore needs Start to
        // have run first.
        InitHp = Hp;

    }
    public override void InitializeStart()
	{
		TowergunPos = transform.position + new Vector3 (0, -0.344f, 0);
		if (!this.gameObject.activeSelf)
			this.gameObject.SetActive (true);
		bToweralive = true;
        fDeltaTimeForbeginFire = 0;
		this.gameObject.GetComponent<BoxCollider2D> ().enabled = true;
		if (this.gameObject.GetComponent<MoveEngine> () != null)
			this.gameObject.GetComponent<MoveEngine> ().enabled = true;
        if (tag != "EEnemy")
        {
            // Looks for a child named Shield but turns on child index 2, so the shield must sit at
            // that index.
            if (transform.Find("Shield")!= null)
                transform.GetChild(2).gameObject.SetActive(true);
            if(tower_energy_Fx!=null)
                tower_energy_Fx.gameObject.SetActive(true);
        }
        else if(this.CompareTag("EEnemy"))
        {
            // Yellow towers show their first two children again; DisableTower hides these when the
            // tower breaks.
            transform.GetChild(0).gameObject.SetActive(true);      
            transform.GetChild(1).gameObject.SetActive(true);
        }
        SetbulletDriection ();

        Hp = InitHp;
    }

	void SetbulletDriection()
	{
		SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer> ();
			if (this.CompareTag("Enemy"))
			{
			if (Tower_direction == Direction.NONE) {
				sr.sprite = ResourceManager.Instance.Source ["Turret_red"];
			} 
			else if (Tower_direction == Direction.UP) 
			{
				sr.sprite = ResourceManager.Instance.Source ["Turret_red_V"];
           
			} else if (Tower_direction == Direction.LEFT) 
			{
				// Left and right share one horizontal sprite; only the bullet's spawn rotation
				// tells them apart.
				sr.sprite = ResourceManager.Instance.Source ["Turret_red_H"];
			
			} else if (Tower_direction == Direction.RIGHT) 
			{
				sr.sprite = ResourceManager.Instance.Source ["Turret_red_H"];
			  
			}
                if (tower_energy_Fx != null)
                    tower_energy_Fx.gameObject.SetActive(true);
                SpriteRenderer[] sprites = this.GetComponentsInChildren<SpriteRenderer>();
                // Starts at 1 because GetComponentsInChildren returns the tower's own renderer
                // first.
                for (int i = 1; i < sprites.Length; i++)
                {
                    sprites[i].gameObject.SetActive(true);
                }

        }
        else if(this.CompareTag("EEnemy"))
            {
			if (Tower_direction == Direction.NONE) {
				sr.sprite = ResourceManager.Instance.Source ["Turret_Yellow"];
			} 
			else if (Tower_direction == Direction.UP) 
			{
                
                sr.sprite = ResourceManager.Instance.Source ["Turret_Yellow_V"];
			} else if (Tower_direction == Direction.LEFT) 
			{
				sr.sprite = ResourceManager.Instance.Source ["Turret_Yellow_H"];
			} else if (Tower_direction == Direction.RIGHT) 
			{
				sr.sprite = ResourceManager.Instance.Source ["Turret_Yellow_H"];
			  
			}
        }

    }

    void FixedUpdate()
	{
        if (GameManager.me.GS == GameState.Play)
        {
            // Runs once per physics step, where Time.deltaTime is the fixed step. Once the start
            // delay passes, Fire is called on every step and keeps its own cooldown.
            fDeltaTimeForbeginFire += Time.deltaTime;
            if (fDeltaTimeForbeginFire > fBeginFireDelayTime)
                Fire();
        }
    }

    void Fire()
	{
		if (bToweralive) 
		{
			// NextFireDelay starts at 0, so the first shot happens as soon as the start delay passes.
			// After that, one shot fires every fFireDelay seconds.
			NextFireDelay -= Time.deltaTime;
			// With fBeginFireDelayTime 1 and fFireDelay 3, shots come at about 1, 4 and 7 seconds
			// of play.
			if (NextFireDelay <= 0) 
			{
				Vector3 degree = Vector3.zero;
				if (Tower_direction == Direction.NONE) {
					degree = Vector3.zero;
				} else if (Tower_direction == Direction.UP) {
					degree = new Vector3 (0, 0, 180);
				} else if (Tower_direction == Direction.LEFT) {
					degree = new Vector3 (0, 0, -90);
				} else if (Tower_direction == Direction.RIGHT) {
					degree = new Vector3 (0, 0, 90);
				}
					
                GameObject bullet = Instantiate(bulletobj, transform.position, Quaternion.Euler(degree));
                bullet.GetComponent<Bullet>().Master = this.gameObject;
                // Every bullet is told DOWN; only the spawn rotation (UP 180, LEFT -90, RIGHT 90)
                // differs between directions.
                bullet.GetComponent<Bullet>().SetDriection(Direction.DOWN);
                SoundManager.me.EnemyFire();
                NextFireDelay = fFireDelay;
			}
		}
	}
	void OnTriggerEnter2D(Collider2D col)
    {
        // Only yellow towers take damage here, one Hp per entering collider tagged Bullet.
        if (CompareTag("EEnemy") && col.gameObject.CompareTag("Bullet"))
        {
            SoundManager.me.DamagedBox();
            DisableTower();
        }
    }

    public void DisableTower()
	{
        // Each call costs one Hp. The tower breaks only when Hp reaches 0; further calls go below 0
        // and return here, which also ends the chain of two towers linked to each other.
        if (--Hp != 0)
        {
            return;
        }
        // Reached only on the call that brings Hp to exactly 0. With Hp 2, the first call returns
        // at 1 and the second breaks the tower, so each break counts one kill.
        SoundManager.me.Bulletblock();
		SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer> ();
		GameObject boom = Instantiate (ResourceManager.Instance.GameObjectSource ["CFXM2_WWExplosionNoTrail"],
			transform.position, Quaternion.identity);

		Destroy (boom, 1f);
		GameManager.me.KillEnemy += 1;
		if (this.CompareTag ("Enemy")) 
		{
			sr.sprite = ResourceManager.Instance.Source ["Turret_red_break"];
            if (tower_energy_Fx != null)
                tower_energy_Fx.gameObject.SetActive(false);
        } 
		else if(this.CompareTag("EEnemy"))
        {
			sr.sprite = ResourceManager.Instance.Source ["Turret_Yellow_break"];
			this.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
			transform.GetChild (0).gameObject.SetActive (false);
			transform.GetChild (1).gameObject.SetActive (false);
            // Linked towers break in a chain; a tower already broken returns at its Hp guard.
            if(ConnectionObj != null)
            {
                ConnectionObj.GetComponent<Tower>().DisableTower();
            }
		}
        else if(this.CompareTag("BEnemy"))
        {
        }
        // For every tag, the box collider is disabled and firing stops. FixedUpdate still calls
        // Fire, which now does nothing.
        this.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
		bToweralive = false;
		if (this.gameObject.GetComponent<MoveEngine> () != null)
			this.gameObject.GetComponent<MoveEngine> ().enabled = false;

	}
   
}
