/*
 * Drives the MB218 boss's attacks and shield. AttackType starts an attack, saves the target's
 * position and plays the matching animation. Attack_Type1 fires a bullet fan with prediction
 * lines, Attack_Type2 sends a shadow to the target and drops a box there, and Attack_Type4_Move
 * glides the boss to a point. AttackEffectInit must run first, because it caches the lines and
 * Type2 objects these use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MB218_Attack : MonoBehaviour
{
    bool OnAttack = false;

    MB218 MB;
    LineRenderer[] Attack1Line;
    GameObject Attackk2Warring;
    GameObject Attackk2Shadow;
    Vector2 BoxPos;
    public List<GameObject> LaserBox = new List<GameObject>();
    public GameObject[] ShelidObj;
    public bool ShelidOn = false;
    [HideInInspector]
    public float ShelidAngle = 0;



    [HideInInspector]
    public int ShelidNum = 0;
    /// <summary>
    /// This is the target position captured when an attack starts; RayEffect reads it as the beam's
    /// first end point.
    /// </summary>
    public Vector2 PlayerCurrentPos;
    // Use this for initialization
    void Start()
    {
        MB = GetComponent<MB218>();
    }
    /// <summary>
    /// Expects five prediction lines under AttackEffect/Type1/prediction. FireBullet indexes these
    /// by bullet, so MB.Bullet may hold at most five.
    /// </summary>
    public void AttackEffectInit()
    {
        Attack1Line = new LineRenderer[5];
        for (int i = 0; i < 5; i++)
        {
            Attack1Line[i] = transform.Find("AttackEffect/Type1/prediction").GetChild(i).GetComponent<LineRenderer>();
        }
        Attackk2Warring = transform.Find("AttackEffect/Type2/TargetWarring").gameObject;
        Attackk2Shadow = transform.Find("AttackEffect/Type2/Shadow").gameObject;
       
    }
    public void AttackType()
    {
        if (MB.Attack_Type != MB218.MB218_AttackType.Idle)
        {
            // Attacking works as a lock: a repeat call while it is set does nothing, so a running
            // attack is not restarted.
            if (MB.Attacking)
                return;
            MB.Attacking = true;
            PlayerCurrentPos = MB.Player[(int)MB.TargetPlayer].position;
            if(MB.Attack_Type == MB218.MB218_AttackType.AttackType2)
            {
                Attackk2Shadow.transform.position = MB.MBPos.position;
            }
            AttackAni();
        }
    }

    public void ShiledSound()
    {
        SoundManager.me.Shiled();
    }

    // Update is called once per frame
    void Update()
    {
        if (ShelidOn)
        {
            // Adds 10 per frame, so the 22.5 threshold is crossed on every third frame (10, 20,
            // 30), and the visible shield piece advances then.
            ShelidAngle += 10;
            if (ShelidAngle >= 22.5f)
            {
                ShelidAngle = 0;
                OnShelidSet();
            }
        }
    }
    public void OnShelid(int i)
    {
        // Zero hides the shield parent and stops the rotation; any other value shows the shield
        // and starts rotating it.
        if (i == 0)
        {
            ShelidObj[0].transform.parent.gameObject.SetActive(false);
            ShelidOn = false;
        }
        else
        {
            ShelidObj[0].transform.parent.gameObject.SetActive(true);
            ShelidOn = true;
        }
    }

    public void ShelidSet(bool On)
    {
        if(On)
        {
            MB.Ani.Play("OnShelid");
            SoundManager.me.Shiled();
        }
        else
        {
            MB.Ani.Play("OffShelid");
        }
    }
    public void OnShelidSet()
    {
        ShelidNum++;
        // Wraps to 0 past the last index; with four pieces, 3 goes to 0. Only that piece stays
        // active.
        if(ShelidNum > ShelidObj.Length-1)
        {
            ShelidNum = 0;
        }

        for(int i = 0; i < ShelidObj.Length;i++)
        {
            if(i == ShelidNum)
            {
                ShelidObj[i].SetActive(true);
            }
            else
            {
                ShelidObj[i].SetActive(false);
            }
        }
    }

    void AttackAni()
    {
        // The state name comes from the enum name, so AttackType2 plays "MB218_AttackType2".
        MB.Ani.Play("MB218_" + MB.Attack_Type);
    }

    public void Attack_Type0()
    {

    }

    public void Attack_Type1()
    {
        StartCoroutine("FireBullet", MB.Player[(int)MB.TargetPlayer]);
        SoundManager.me.TH2Bossfire();
       
    }

    public void Attack_Type2()
    {
        
        StartCoroutine("BulletMove", MB.Player[(int)MB.TargetPlayer]);
    }

    public void Attack_Type3()
    {
        
    }

    public void Attack_Type4()
    {
        
    }
    public enum JumpUse
    {
        Skill,
        Event
    }
    public void Attack_Type4_Move(JumpUse type)
    {
        if (type == JumpUse.Event)
        {
             StartCoroutine("Attack4_Move", (Vector2)MB.WayPoint[MB.WayPointNum].position);
            
        }
        else if(type == JumpUse.Skill)
        {
             StartCoroutine("Attack4_Move", (Vector2)MB.Player[(int)MB.TargetPlayer].position);
        }
    }

    IEnumerator BulletMove(Transform Player)
    {
        Attackk2Shadow.SetActive(true);
        // The box spot and the flight target are both the target's position at this moment, so the
        // box lands where the player stood then.
        BoxPos = MB.Player[(int)MB.TargetPlayer].position;
        Vector2 TempPlayerPos = MB.Player[(int)MB.TargetPlayer].position;
        Vector2 dir = TempPlayerPos - (Vector2)MB.MBPos.position;
        dir.Normalize();

        Attackk2Warring.SetActive(true);
        Attackk2Warring.GetComponent<SpriteRenderer>().enabled = true;
        Attackk2Warring.transform.position = TempPlayerPos;
        yield return new WaitForSeconds(.5f);
        Attackk2Warring.GetComponent<SpriteRenderer>().enabled = false;

        while(true)
        {
            // Moving 5 units/s, but never past the target, so even a very long frame ends inside
            // the 0.3 radius.
            Attackk2Shadow.transform.Translate(dir * Mathf.Min(5 * Time.smoothDeltaTime, Vector2.Distance(TempPlayerPos, Attackk2Shadow.transform.position)));
            float EndPointLength = Vector2.Distance(TempPlayerPos, Attackk2Shadow.transform.position);
            if (EndPointLength < 0.3f)
            {
                break;
            }
            yield return null;
        }
        Attackk2Shadow.SetActive(false);
        CreateBox();
        yield return new WaitForSeconds(1.5f);
        // After the box drops, waits 1.5 s and returns to idle only if the boss was not damaged or
        // killed in the meantime.
        if (MB.ENEMY_state != MB218.ENEMY_STATE.Damaged && MB.ENEMY_state != MB218.ENEMY_STATE.Die)
        {
            MB.OnIdle();
        }

       
       
    }

    IEnumerator FireBullet(Transform Player)
    {
        
        for (int i = 0; i < MB.Bullet.Length; i++)
        {
            // Bullets are pooled. Empty slots get a new instance linked back to this MB218, and
            // used bullets are moved back to MBPos and reactivated.
            if (MB.Bullet[i] == null)
            {

                MB.Bullet[i] = Instantiate(MB.BulletObj, MB.MBPos.transform.position, Quaternion.identity);
                MB.Bullet[i].GetComponent<AttackRange>().MB = this.GetComponent<MB218>();
            }
            else
            {
                MB.Bullet[i].transform.position = MB.MBPos.transform.position;
                MB.Bullet[i].SetActive(true);
            }

        }
        float time = 0;
       
        Vector2[] EndDir = new Vector2[MB.Bullet.Length];

        Vector2 dir = Player.position - transform.position;
        // Bullets fan out from -45 degrees in 22.5-degree steps around the aim direction; five
        // bullets give -45, -22.5, 0, 22.5 and 45.
        float angle = -45;
        for (int i = 0; i < MB.Bullet.Length; i++)
        {
            Attack1Line[i].gameObject.SetActive(true);
            // This is the standard 2D rotation of dir by angle.
            Vector2 rot = new Vector2(dir.x * Mathf.Cos(angle * Mathf.Deg2Rad) - dir.y * Mathf.Sin(angle * Mathf.Deg2Rad)
               , dir.x * Mathf.Sin(angle * Mathf.Deg2Rad) + dir.y * Mathf.Cos(angle * Mathf.Deg2Rad));
            rot.Normalize();
            Attack1Line[i].SetPosition(0,MB.MBPos.transform.position);
            // Each prediction line runs 20 units along its direction, which matches the 2 s at 10
            // units per second that the bullets travel below.
            Attack1Line[i].SetPosition(1, rot * 20 + (Vector2)transform.position);
            EndDir[i] = rot;
            angle += (360f / 16);
        }
      
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < Attack1Line.Length; i++)
        {
            Attack1Line[i].gameObject.SetActive(false);
        }
        while (true)
        {
            time += Time.smoothDeltaTime;
            if (time < 2f)
            {
                for (int i = 0; i < MB.Bullet.Length; i++)
                {
                    MB.Bullet[i].transform.Translate(EndDir[i] * Time.smoothDeltaTime * 10);
                }

            }
            else
            {
                for (int i = 0; i < MB.Bullet.Length; i++)
                {
                    MB.Bullet[i].SetActive(false);
                }
                break;
            }
            
            yield return null;
           
        }

        // Returns to idle only while still in an attack state, so a damage or death state set
        // during the volley is kept.
        if (MB.ENEMY_state == MB218.ENEMY_STATE.ATTACKING || MB.ENEMY_state == MB218.ENEMY_STATE.ATTACK)
        {
            MB.OnIdle();
        }

    }

    IEnumerator Attack4_Move(Vector2 EndPos)
    {
        // If EndPos equals the current position, dir is zero, the distance does not shrink, and
        // the loop ends after one frame.
        Vector2 dir = EndPos - (Vector2)transform.position;
        dir.Normalize();
        bool move = true;
        float speed = 5;
        while (move)
        {
            yield return null;
            Vector3 step = dir * Time.smoothDeltaTime * speed;
            Vector3 nextPos = step + transform.position;
            float beforedis = Vector3.Distance(transform.position, EndPos);
            float afterdis = Vector3.Distance(nextPos, EndPos);

            // Stops once a step would no longer bring the boss closer, meaning it has reached or
            // passed EndPos. The last step is still applied, and then the position snaps to
            // EndPos.
            move = afterdis >= beforedis ? false : true;
            transform.position = nextPos;
        }
        MB.Ani.SetTrigger("Attack4MoveEnd");
        transform.position = EndPos;
    }

    public void CreateBox()
    {
        GameObject box = Instantiate(MB.BoxObj, BoxPos, Quaternion.identity);
        // The box gets this component so it can add the laser box it spawns to LaserBox.
        box.GetComponent<MB218_LaserBox>().MB_Atk = this;
    }
}
