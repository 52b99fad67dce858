/*
 * Keeps a gunner's bullet count, shows it on a child text label, and fires bullets. Each frame
 * Update advances the fire timer, refreshes the label, and hides the label group when the count is
 * zero. While play is allowed and the state is not MultiWin, Update fires a plain shot on a full
 * trigger press or an aimed shot at the opposing collector on a second button. All three Fire
 * variants share one gate, at least one bullet and fFireDaley above 0.4, and end with DecBullet
 * and a timer reset. Trigger and collision callbacks handle death, bullet items, exit areas,
 * crushing and the goal.
 */
using UnityEngine;

public class Gunner : Player
{
    /// <summary>
    /// Element 0 is the plain shot used by Fire() and MobileFire's untargeted path; element 1 is
    /// the aimed shot used by Fire(Vector3).
    /// </summary>
    public GameObject[] bullet;
    /// <summary>
    /// Start overwrites this by finding the Bullet_Rocket child named Bullet_UI.
    /// </summary>
    public GameObject bullet_UI;
    Vector3 tofirePosition;
    /// <summary>
    /// Shots spawn 0.2 above the gunner for players 1 and 3 and 0.2 below for players 2 and 4.
    /// </summary>
    Vector3 v3ShootPos = new Vector3(0, 0.2f, 0);

    /// <summary>
    /// Incremented by AddBullet, which is also called by Collector, and decremented only through
    /// DecBullet.
    /// </summary>
    public int nBullet_cnt;
    /// <summary>
    /// Running total of shots since InitializeStart; in single mode it is copied to GameManager.
    /// </summary>
    public int nUseBullet;
    TextMesh bullet_cnt_txt;

    /// <summary>
    /// Static and separate from Collector.Goal_On.
    /// </summary>
    public static bool Goal_On = false;

    /// <summary>
    /// Picks the count label matching nPlayerNo 1 to 4 and puts its MeshRenderer on this sprite's
    /// sorting layer so the text draws on the same layer; Update writes to the label every frame,
    /// so nPlayerNo must be 1 to 4.
    /// </summary>
    protected override void Start()
    {
        bullet_UI = transform.Find("Bullet_UI").gameObject;
        if (nPlayerNo == 1)
        {
            MeshRenderer renderer = bullet_UI.transform.Find("P1_BulletCnt").GetComponent<MeshRenderer>();
            renderer.sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;
            renderer.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
            bullet_cnt_txt = bullet_UI.transform.Find("P1_BulletCnt").GetComponent<TextMesh>();
        }
        else if (nPlayerNo == 2)
        {
            MeshRenderer renderer = bullet_UI.transform.Find("P2_BulletCnt").GetComponent<MeshRenderer>();
            renderer.sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;
            renderer.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
            bullet_cnt_txt = bullet_UI.transform.Find("P2_BulletCnt").GetComponent<TextMesh>();
        }
        else if (nPlayerNo == 3)
        {
            MeshRenderer renderer = bullet_UI.transform.Find("P3_BulletCnt").GetComponent<MeshRenderer>();
            renderer.sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;
            renderer.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
            bullet_cnt_txt = bullet_UI.transform.Find("P3_BulletCnt").GetComponent<TextMesh>();
        }
        else if (nPlayerNo == 4)
        {
            MeshRenderer renderer = bullet_UI.transform.Find("P4_BulletCnt").GetComponent<MeshRenderer>();
            renderer.sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;
            renderer.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
            bullet_cnt_txt = bullet_UI.transform.Find("P4_BulletCnt").GetComponent<TextMesh>();
        }
    }

    /// <summary>
    /// Resets the parent Player before copying its axis values, then reactivates the gunner at
    /// v3InitPos with an empty count and full speed.
    /// </summary>
    public override void InitializeStart()
    {
        this.transform.parent.GetComponent<Player>().InitializeStart();
        horizontal = this.transform.parent.GetComponent<Player>().horizontal;
        vertical = this.transform.parent.GetComponent<Player>().vertical;
        gameObject.SetActive(true);
        gameObject.transform.position = v3InitPos;
        nBullet_cnt = 0;
        nUseBullet = 0;
        fixedspeed = 1f;
        fDtime_forAI = 0f;
    }

    void Update()
    {
        // Only advances while under 1, so the timer settles just past 1.
        if (fFireDaley < 1f)
        {
            fFireDaley += Time.deltaTime;
        }

        bullet_cnt_txt.text = nBullet_cnt.ToString();

        // The whole ammo UI shows only while at least one bullet is held.
        if (nBullet_cnt > 0)
        {
            bullet_UI.SetActive(true);
        }
        else
        {
            bullet_UI.SetActive(false);
        }

        if (Player.bPlayable == true && GameManager.me.GS != GameState.MultiWin)
        {
            // Input is read above 0.3, but every Fire variant also needs more than 0.4; between
            // the two, a press reaches Fire and produces no shot.
            if (fFireDaley > 0.3)
            {
                float trigger = Input.GetAxisRaw(btnNum);
                if (nPlayerNo == 1 || nPlayerNo == 3)
                {
                    // Only a fully pressed trigger fires, for both teams; 0.9 does nothing.
                    if (trigger >= 1.0f)
                    {
                        Fire();
                        trigger = 0f;
                    }

                    // Fires on the press frame of the second button, and only when an object named
                    // T2collector exists; its position becomes the target.
                    if (Input.GetButtonDown(btnNum2) && GameObject.Find("T2collector"))
                    {
                        Fire(GameObject.Find("T2collector").transform.position);
                    }
                }

                if (nPlayerNo == 2 || nPlayerNo == 4)
                {
                    if (trigger >= 1.0f)
                    {
                        Fire();
                        trigger = 0f;
                    }

                    if (Input.GetButtonDown(btnNum2) && GameObject.Find("T1collector"))
                    {
                        Fire(GameObject.Find("T1collector").transform.position);
                    }
                }
            }
            else
            {
                fFireDaley += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Aimed shot: spawns bullet[1] at the team offset, gives it the target position and this
    /// gunner as Master, and plays Fire1 instead of Fire.
    /// </summary>
    public void Fire(Vector3 TargetPos)
    {
        if (nBullet_cnt >= 1 && fFireDaley > 0.4f)
        {
            GameObject Obj = null;
            
                SoundManager.me.Fire1();
            
            if (nPlayerNo == 1 || nPlayerNo == 3)
            {
                Obj = Instantiate(bullet[1], transform.position + v3ShootPos, Quaternion.identity);
            }
            else if (nPlayerNo == 2 || nPlayerNo == 4)
            {
                Obj = Instantiate(bullet[1], transform.position - v3ShootPos, Quaternion.identity);
            }
            Obj.GetComponent<Bullet>().TargetPos = TargetPos;
            Obj.GetComponent<Bullet>().Master = this.gameObject;
            // The bullet is spent before the timer restarts, so a second call in the same frame
            // fails the 0.4 check.
            DecBullet();
            fFireDaley = 0f;
        }
    }

    /// <summary>
    /// Unlike Fire(), this entry point does no camera shake and reads no input.
    /// </summary>
    public void MobileFire()
    {
        if (nBullet_cnt >= 1 && fFireDaley > 0.4f)
        {
            GameObject Obj = null;
            if (nPlayerNo == 1 || nPlayerNo == 3)
            {
                // Within 2 units of the enemy collector, the shot is routed through the targeted
                // Fire, which does its own decrement and sound. Obj stays null, so neither is taken
                // twice.
                if (Vector3.Distance(transform.position, GameObject.Find("T2collector").transform.position) < 2f) // gunner가 collecter 근처에 가 있을 때 
                {
                    tofirePosition = GameObject.Find("T2collector").transform.position;
                    Fire(tofirePosition);
                }
                else
                {
                    Obj = Instantiate(bullet[0], transform.position + v3ShootPos, Quaternion.identity);
                }
            }
            else if (nPlayerNo == 2 || nPlayerNo == 4)
            {
                if (Vector3.Distance(transform.position, GameObject.Find("T1collector").transform.position) < 2f) // gunner가 collecter 근처에 가 있을 때 
                {
                    tofirePosition = GameObject.Find("T1collector").transform.position;
                    Fire(tofirePosition);
                }
                else
                {
                    Obj = Instantiate(bullet[0], transform.position - v3ShootPos, Quaternion.identity);
                }
            }
            // Obj is set only on the untargeted path, so this block runs only for plain shots.
            if (Obj != null)
            {
                SoundManager.me.Fire();
                Obj.GetComponent<Bullet>().Master = this.gameObject;
                DecBullet();
                fFireDaley = 0f;
            }
        }
    }

    /// <summary>
    /// Plain shot: spawns bullet[0] at the team offset with no target; in single mode it also
    /// shakes the main camera by 0.05 on x and y for 0.1 seconds.
    /// </summary>
    public void Fire()
    {
        if (nBullet_cnt >= 1 && fFireDaley > 0.4f)
        {
            GameObject Obj = null;

            SoundManager.me.Fire();

            if (GameManager.GM == GameMode.SINGLE)
            {
                iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.05f, "y", 0.05f, "time", 0.1f));
            }
            if (nPlayerNo == 1 || nPlayerNo == 3)
            {
                Obj = Instantiate(bullet[0], transform.position + v3ShootPos, Quaternion.identity);
            }
            else if (nPlayerNo == 2 || nPlayerNo == 4)
            {
                Obj = Instantiate(bullet[0], transform.position - v3ShootPos, Quaternion.identity);
            }
            Obj.GetComponent<Bullet>().Master = this.gameObject;
            DecBullet();
            fFireDaley = 0f;
        }
    }

    /// <summary>
    /// No upper limit is applied here.
    /// </summary>
    public void AddBullet()
    {
        nBullet_cnt++;
    }

    /// <summary>
    /// Does not check for zero itself; every caller shown first requires nBullet_cnt &gt;= 1.
    /// </summary>
    public void DecBullet()
    {
        nUseBullet++;
        nBullet_cnt--;
        if (GameManager.GM == GameMode.SINGLE)
        {
            GameManager.me.UseBullet = nUseBullet;
        }
    }

    /// <summary>
    /// Same crush test as the collector: its own bounds are scaled by fPresseddiesize, and a moving
    /// object's bounds must overlap that box.
    /// </summary>
    void OnCollisionStay2D(Collision2D collision)
    {
        if (GameManager.me.PowerFull == false)
        {
            if (collision.gameObject.tag == "MoveObject")
            {
                Bounds mybounds = GetComponent<Collider2D>().bounds;             
                mybounds.size *= fPresseddiesize;
                if (collision.collider.bounds.Intersects(mybounds))
                {
                    Playerdie();
                }
            }
        }
    }

    /// <summary>
    /// Same deaths as the collector, except that in single mode an enemy bullet kills even while
    /// PowerFull is set.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (GameManager.GM == GameMode.MULTI1vs1)
        {
            if (nPlayerNo == 1 || nPlayerNo == 3)
            {
                if (col.gameObject.tag == "P2Bullet")
                {
                    SoundManager.me.RoundResult();
                    Playerdie();
                }
            }
            else if (nPlayerNo == 2 || nPlayerNo == 4)
            {
                if (col.gameObject.tag == "Bullet")
                {
                    SoundManager.me.RoundResult();
                    Playerdie();
                }
            }
        }
        else if (GameManager.GM == GameMode.SINGLE)
        {
            if (col.gameObject.tag == "EBullet")
            {
                GameManager.me.GameOver();
                Playerdie();
            }
        }

        // Unlike the collector, this pickup has no AI check and spawns no particle; the bullet
        // goes to this gunner's own count.
        if (nPlayerNo == 1 || nPlayerNo == 3)
        {
            if (col.gameObject.tag == "p1bitem")
            {
                SoundManager.me.Getbullet();
                AddBullet();
                col.gameObject.SendMessage("Disable");
            }
        }
        else if (nPlayerNo == 2 || nPlayerNo == 4)
        {
            if (col.gameObject.tag == "p2bitem")
            {
                SoundManager.me.Getbullet();
                AddBullet();
                col.gameObject.SendMessage("Disable");
            }
        }

        if (col.gameObject.tag == "ExitArea")
        {
            fixedspeed = 0.5f;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "ExitArea")
        {
            fixedspeed = 1f;
        }
    }

    /// <summary>
    /// In 1v1, Danger kills regardless of PowerFull; in single mode it is gated by PowerFull and
    /// ends the game. The goal is checked only in single mode, and bPlayable is not checked here.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if (GameManager.GM == GameMode.MULTI1vs1)
        {
            if (col.collider.gameObject.tag == "Danger")
            {
                SoundManager.me.RoundResult();
                Playerdie();
            }
        }
        else if (GameManager.GM == GameMode.SINGLE)
        {
            if (GameManager.me.PowerFull == false)
            {
                if (col.collider.gameObject.tag == "Danger")
                {
                    GameManager.me.GameOver();
                    Playerdie();
                }
            }

            if (col.gameObject.tag == "Goal")
            {
                Goal_On = true;
                // Requires a Goal_Warp child under the goal's parent; it is activated rather than
                // spawned.
                col.gameObject.transform.parent.Find("Goal_Warp").gameObject.SetActive(true);
                SoundManager.me.Goalin();
                SoundManager.me.WarpUp();
                col.gameObject.GetComponent<SpriteRenderer>().color = new Color(0.234f, 1f, 0.6f);
                this.gameObject.SetActive(false);
            }
        }
    }
}
