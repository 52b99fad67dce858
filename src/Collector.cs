/*
 * Runs a collector character that picks cubes and, in 1v1 mode, fires one-shot rocket volleys and
 * is pushed back from its own edge of the arena. Update reads one input name both as a button and
 * as a trigger axis. Players 1 and 3 count a negative trigger value as pressed, and players 2 and
 * 4 a positive one. Pick consumes the cube that FindCube selected and sets PicKLock, which freezes
 * the selection until the input is released. FindCube runs at the end of every Update. Trigger and
 * collision callbacks handle death, bullet items passed to the linked gunner, slow exit areas and
 * the goal.
 */
using UnityEngine;

public class Collector : Player
{
    /// <summary>
    /// Bullet items touched by this collector are credited to this gunner's count, not to the
    /// collector.
    /// </summary>
    public Gunner gunner;
    /// <summary>
    /// Read by FindCube every frame for its raw stick axes; Start fills it from the parent object
    /// when the inspector leaves it empty.
    /// </summary>
    public Player ParentPlayerScript;
    /// <summary>
    /// Last non-zero aim direction; it keeps its value while the stick is centred, so the box cast
    /// keeps pointing the last way aimed.
    /// </summary>
    Vector2 dir;
    /// <summary>
    /// The one cube whose border is lit; FindCube turns the old border off before lighting a
    /// different cube, so at most one stays highlighted.
    /// </summary>
    CubeBase SelectCube;
    /// <summary>
    /// A volley fires only while this is true, and firing clears it, so each charge yields exactly
    /// one volley; InitializeStart also clears it.
    /// </summary>
    public bool bRocketReload;
    /// <summary>
    /// Only element 0 is ever instantiated, for all eight rockets.
    /// </summary>
    public GameObject[] Bullet_Rocket;
    int layerMask;
    Vector2 StartPos;
    Vector2 BoxSize = new Vector2(0.3f, 0.3f);
    /// <summary>
    /// While true, FindCube keeps the current selection instead of recasting; Pick sets it and
    /// Update clears it once the input is no longer held.
    /// </summary>
    bool PicKLock = false;
    /// <summary>
    /// This class only ever sets it to true, when a volley fires.
    /// </summary>
    public bool bRocketUsed; // UI를 보여주기 위해

    /// <summary>
    /// Static, so it is shared by every collector; Gunner keeps its own separate flag of the same
    /// name.
    /// </summary>
    public static bool Goal_On = false;

    /// <summary>
    /// Resets the parent Player first and then copies its horizontal and vertical values, so the
    /// copy picks up freshly reset values; then reactivates this object at v3InitPos.
    /// </summary>
    public override void InitializeStart()
    {
        bRocketReload = false;
        this.transform.parent.GetComponent<Player>().InitializeStart();
        horizontal = this.transform.parent.GetComponent<Player>().horizontal;
        vertical = this.transform.parent.GetComponent<Player>().vertical;
        gameObject.SetActive(true);
        gameObject.transform.position = v3InitPos;
        fixedspeed = 1f;
        // Update counts this timer back up toward 2.
        fFireDaley = 0f;
    }

    protected override void Start()
    {
        // Sets only the Player layer's bit, then inverts it, so the box cast hits every layer
        // except Player; if Player were layer 8, 1 << 8 = 256 and ~256 clears just that bit.
        layerMask = 1 << LayerMask.NameToLayer("Player");
        layerMask = ~layerMask;
        if (ParentPlayerScript == null)
        {
            ParentPlayerScript = this.transform.parent.GetComponent<Player>();
        }
    }

    public void Update()
    {
        // The same name is read as a button below as well; the team branches decide which sign of
        // this value counts as pressed.
        float trigger = Input.GetAxisRaw(btnNum);

        // 1vs1 일때
        if (nPlayerNo == 1 || nPlayerNo == 3)
        {
            if (GameManager.GM == GameMode.MULTI1vs1)
            {
                // Any negative trigger value counts as pressed, e.g. -0.3; this side tests the
                // held button, so the volley fires on the first frame a charge is available.
                if (Input.GetButton(btnNum) || (trigger < 0f && trigger >= -1.0f))
                {
                    if (bRocketReload == true)
                    {
                        bRocketReload = false;
                        bRocketUsed = true;
                        // The integer overload excludes the upper bound, so the step is 0 to 179
                        // degrees; rocket i uses i times it, e.g. a step of 45 gives 0, 45, ...,
                        // 315.
                        var randomAngle = UnityEngine.Random.Range(0, 180);
                        Vector2[] vecs = new Vector2[8];
                        GameObject[] rockets = new GameObject[8];
                        for (int i = 0; i < rockets.Length; i++)
                        {
                            // x = cos a - dir.y·sin a, y = sin a + cos a, then normalized; for a =
                            // 0 and dir.y = 0 this gives (1,1), i.e. (0.707, 0.707).
                            vecs[i] = new Vector2(Mathf.Cos(i * randomAngle * Mathf.Deg2Rad) - dir.y * Mathf.Sin(i * randomAngle * Mathf.Deg2Rad), Mathf.Sin(i * randomAngle * Mathf.Deg2Rad) + Mathf.Cos(i * randomAngle * Mathf.Deg2Rad));
                            vecs[i].Normalize();
                            // Every rocket spawns one unit below the collector with no rotation,
                            // whichever team fires.
                            rockets[i] = Instantiate(Bullet_Rocket[0], transform.position + new Vector3(0, -1, 0), Quaternion.identity);
                            rockets[i].GetComponent<Bullet>().Master = this.gameObject;
                            // For the a = 0 vector: (0.707, -0.293)·15 = (10.6, -4.4), plus (-10,
                            // -5) gives a target of about (0.6, -9.4).
                            rockets[i].GetComponent<Bullet>().TargetPos = (vecs[i] + Vector2.down) * 15f + new Vector2(-10, -5);
                        }
                    }
                }
             
                // Looks the boundary up by name each frame; within 1.9 units of the top edge the
                // body is pushed down and tinted red, otherwise its velocity is zeroed and it
                // fades back to white.
                if (transform.position.y >= GameObject.Find("Boundary(Top)").transform.position.y - 1.9f)
                {
                    // PingPong(t, 2) / 2 goes 0 to 1 and back every 4 seconds (t = 1 gives 0.5, t
                    // = 2 gives 1), so the blend from the current colour is strongest at the
                    // peaks.
                    float lerp = Mathf.PingPong(Time.time, 2) / 2;
                    gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(gameObject.GetComponent<SpriteRenderer>().color, Color.red, lerp);
                    gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.down * 10);
                }
                else
                {
                    float lerp = Mathf.PingPong(Time.time, 2) / 2;
                    gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(gameObject.GetComponent<SpriteRenderer>().color, Color.white, lerp);
                    gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                }
            }
            

            // Picking runs in every game mode, not only 1v1; on a frame where a charge is
            // available, both the volley and the pick can happen.
            if (Input.GetButton(btnNum) || (trigger < 0f && trigger >= -1.0f))
            {
                Pick();
            }
            else
            {
                // Releasing the input unlocks the selection so FindCube can retarget.
                PicKLock = false;
            }
        }
        // 1vs1 일때

        if (nPlayerNo == 2 || nPlayerNo == 4)
        {
            if (GameManager.GM == GameMode.MULTI1vs1)
            {
                // This side fires only on the press frame of the button, or on any positive
                // trigger value such as 0.3.
                if (Input.GetButtonDown(btnNum) || (trigger > 0f && trigger <= 1.0f))
                {
                    if (bRocketReload == true)
                    {
                        bRocketReload = false;
                        bRocketUsed = true;
                        var randomAngle = UnityEngine.Random.Range(0, 180);
                        Vector2[] vecs = new Vector2[8];
                        GameObject[] rockets = new GameObject[8];
                        for (int i = 0; i < rockets.Length; i++)
                        {
                            vecs[i] = new Vector2(Mathf.Cos(i * randomAngle * Mathf.Deg2Rad) - dir.y * Mathf.Sin(i * randomAngle * Mathf.Deg2Rad), Mathf.Sin(i * randomAngle * Mathf.Deg2Rad) + Mathf.Cos(i * randomAngle * Mathf.Deg2Rad));
                            vecs[i].Normalize(); 
                            rockets[i] = Instantiate(Bullet_Rocket[0], transform.position + new Vector3(0, -1, 0), Quaternion.identity);
                            rockets[i].GetComponent<Bullet>().Master = this.gameObject;
                            // Same spread, but offset by Vector2.up; for a = 0 this gives (0.707,
                            // 1.707)·15 + (-10, -5), about (0.6, 20.6).
                            rockets[i].GetComponent<Bullet>().TargetPos = (vecs[i] + Vector2.up) * 15f + new Vector2(-10, -5);
                        }
                    }
                }
                
                // Mirror of the top check, with a 1.5-unit band above the bottom boundary and an
                // upward push.
                if (transform.position.y <= GameObject.Find("Boundary(Bottom)").transform.position.y + 1.5)
                {
                    float lerp = Mathf.PingPong(Time.time, 2) / 2;
                    gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(gameObject.GetComponent<SpriteRenderer>().color, Color.red, lerp);
                    gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 10);
                }
                else
                {
                    float lerp = Mathf.PingPong(Time.time, 2) / 2;
                    gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(gameObject.GetComponent<SpriteRenderer>().color, Color.white, lerp);
                    gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                }
            }


            
            
            if (Input.GetButton(btnNum) || (trigger > 0f && trigger <= 1.0f))
            {
                Pick();
            }
            else
            {
                PicKLock = false;
            }
        }

        // Pick resets this timer to 0; it only grows while under 2, so it settles just past 2.
        if (fFireDaley < 2f)
        {
            fFireDaley += Time.deltaTime;
        }

        // Runs after the input handling, so a Pick made this frame acts on the selection left by
        // the previous frame's cast.
        FindCube();
    }

    /// <summary>
    /// Does the same team and mode branching without reading any input: in 1v1 it fires the volley
    /// if charged, otherwise it picks, and never both in one call.
    /// </summary>
    public void Pickup()
    {
        float trigger = Input.GetAxisRaw(btnNum);
        if (nPlayerNo == 1 || nPlayerNo == 3)
        {
            if (GameManager.GM == GameMode.MULTI1vs1)
            {
                if (bRocketReload == true)
                {
                    bRocketReload = false;
                    bRocketUsed = true;
                    var randomAngle = UnityEngine.Random.Range(0, 180);
                    Vector2[] vecs = new Vector2[8];
                    GameObject[] rockets = new GameObject[8];
                    for (int i = 0; i < rockets.Length; i++)
                    {
                        vecs[i] = new Vector2(Mathf.Cos(i * randomAngle * Mathf.Deg2Rad) - dir.y * Mathf.Sin(i * randomAngle * Mathf.Deg2Rad), Mathf.Sin(i * randomAngle * Mathf.Deg2Rad) + Mathf.Cos(i * randomAngle * Mathf.Deg2Rad));
                        vecs[i].Normalize();
                        rockets[i] = Instantiate(Bullet_Rocket[0], transform.position + new Vector3(0, -1, 0), Quaternion.identity);
                        rockets[i].GetComponent<Bullet>().Master = this.gameObject;
                        rockets[i].GetComponent<Bullet>().TargetPos = (vecs[i] + Vector2.down) * 15f + new Vector2(-10, -5);
                    }
                }
            }
            else
            {
                Pick();
            }
        }

        if (nPlayerNo == 2 || nPlayerNo == 4)
        {
            if (GameManager.GM == GameMode.MULTI1vs1)
            {
                if (bRocketReload == true)
                {
                    bRocketReload = false;
                    bRocketUsed = true;
                    var randomAngle = UnityEngine.Random.Range(0, 180);
                    Vector2[] vecs = new Vector2[8];
                    GameObject[] rockets = new GameObject[8];
                    for (int i = 0; i < rockets.Length; i++)
                    {
                        vecs[i] = new Vector2(Mathf.Cos(i * randomAngle * Mathf.Deg2Rad) - dir.y * Mathf.Sin(i * randomAngle * Mathf.Deg2Rad), Mathf.Sin(i * randomAngle * Mathf.Deg2Rad) + Mathf.Cos(i * randomAngle * Mathf.Deg2Rad));
                        vecs[i].Normalize();
                        rockets[i] = Instantiate(Bullet_Rocket[0], transform.position + new Vector3(0, -1, 0), Quaternion.identity);
                        rockets[i].GetComponent<Bullet>().Master = this.gameObject;
                        rockets[i].GetComponent<Bullet>().TargetPos = (vecs[i] + Vector2.up) * 15f + new Vector2(-10, -5);
                    }
                }
            }
            else
            {
                Pick();
            }
        }
    }

    /// <summary>
    /// Handles death by the opposing team's bullet tag or an enemy bullet, credits bullet items to
    /// the gunner, and slows movement inside exit areas.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D col)
    {
        // 1vs1 일때, 죽음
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
            // In single mode, PowerFull makes this collector ignore enemy bullets.
            if (GameManager.me.PowerFull == false)
            {
                if (col.gameObject.tag == "EBullet")
                {
                    GameManager.me.GameOver();
                    Playerdie();
                }
            }
        }

        // Item pickup is skipped while an AI controller is attached and has AI mode on.
        if (AI_Player == null || AI_Player.bAImodeON == false)
        {
            if (nPlayerNo == 1 || nPlayerNo == 3)
            {
                if (col.gameObject.tag == "p1bitem")
                {
                    SoundManager.me.Getbullet();
                    gunner.AddBullet();
                    col.gameObject.SendMessage("Disable");

                    // The particle is parented to the collector so it follows it, and it is
                    // destroyed after 0.7 seconds.
                    GameObject Particle = GameObject.Instantiate(Singleton<ResourceManager>.Instance.GameObjectSource["P1Eatbullet"], transform.position, Quaternion.identity);
                    Particle.transform.SetParent(this.transform);
                    GameObject.Destroy(Particle, 0.7f);
                }
            }
            else if (nPlayerNo == 2 || nPlayerNo == 4)
            {
                if (col.gameObject.tag == "p2bitem")
                {
                    SoundManager.me.Getbullet();
                    gunner.AddBullet();
                    col.gameObject.SendMessage("Disable");

                    GameObject Particle = GameObject.Instantiate(Singleton<ResourceManager>.Instance.GameObjectSource["P2Eatbullet"], transform.position, Quaternion.identity);
                    Particle.transform.SetParent(this.transform);
                    GameObject.Destroy(Particle, 0.7f);
                }
            }
        }

        if (col.gameObject.tag == "ExitArea")
        {
            // Speed is halved from 1 to 0.5 inside an exit area; OnTriggerExit2D restores 1.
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
    /// Crush check: shrinks or grows its own bounds by fPresseddiesize around the same centre and
    /// dies if a moving object's bounds overlap that box; with 1×1 bounds and a factor of 0.5, only
    /// an overlap reaching the central 0.5×0.5 area kills.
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
    /// Updates the aim from the parent's raw axes even while locked, then casts for a cube unless
    /// PicKLock holds the current selection.
    /// </summary>
    public void FindCube()
    {
        if (ParentPlayerScript.fHori_raw != 0 || ParentPlayerScript.fVer_raw != 0)
        {
            // Vertical input is negated, so raw (1, 1) becomes (1, -1), normalized to (0.707,
            // -0.707).
            dir = new Vector2(ParentPlayerScript.fHori_raw, -ParentPlayerScript.fVer_raw).normalized;
        }

        if (PicKLock == true)
            return;

        StartPos = new Vector2(transform.position.x, transform.position.y + 0.1f);
        // A 0.3-unit box cast starting 0.1 above the centre and running 1 unit along dir; only the
        // first hit counts, so a wall in front hides any cube behind it.
        RaycastHit2D hit = Physics2D.BoxCast(StartPos, BoxSize, 0.0f, dir, 1f, layerMask);
        // Both accepted tags must carry a CubeBase, because its result is used without a null
        // check.
        if (hit.collider != null && (hit.collider.CompareTag("MCube") || hit.collider.CompareTag("BatteryHole")))
        {
            // The old border is only switched off when the hit is a different cube, so the same
            // cube is not toggled off and on.
            if (SelectCube != null && SelectCube != hit.collider.GetComponent<CubeBase>())
            {
                SelectCube.CubeSeletBorder(false);
            }
            hit.collider.GetComponent<CubeBase>().CubeSeletBorder(true);
            SelectCube = hit.collider.GetComponent<CubeBase>();
        }
        else
        {
            // Nothing selectable in range clears both the highlight and the selection.
            if (SelectCube != null)
            {
                SelectCube.CubeSeletBorder(false);
                SelectCube = null;
            }
        }
    }

    /// <summary>
    /// Does nothing without a selection; otherwise it locks the selection, tells the cube to move,
    /// and restarts the timer that Update advances.
    /// </summary>
    public void Pick()
    {
        if (SelectCube != null)
        {
            PicKLock = true;
            SelectCube.CubeSelectMove();
            fFireDaley = 0f;
        }
    }

    /// <summary>
    /// Collision effects apply only while the static Player.bPlayable is true; Danger kills unless
    /// PowerFull is on.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if (Player.bPlayable == true)
        {
            if (GameManager.me.PowerFull == false)
            {
                if (col.collider.gameObject.tag == "Danger")
                {
                    Playerdie();
                }
            }

            if (col.gameObject.tag == "Goal")
            {
                Goal_On = true;
                // Spawns the warp effect from the ResourceManager prefab table at this position;
                // the gunner instead activates a Goal_Warp child of the goal.
                GameObject.Instantiate(Singleton<ResourceManager>.Instance.GameObjectSource["Goal_Warp"], transform.position, Quaternion.identity);
                SoundManager.me.Goalin();
                SoundManager.me.WarpUp();
                col.gameObject.GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 0.6f);
                // Deactivating the object stops its Update and any further collision handling.
                this.gameObject.SetActive(false);
            }
        }
    }
}
