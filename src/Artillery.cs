/*
 * Runs a charging pad for rocket reloads that two collectors share. A collector within 0.5 units
 * of the pad's centre marks its side: players 1 and 3 set one flag, and players 2 and 4 set the
 * other. Update then charges a progress timer and shows it as four sprite grades. Once the charge
 * reaches two seconds, Update sets bRocketReload on both collectors. When either collector reports
 * bRocketUsed, a reload of just over two seconds blocks charging and then clears both bRocketUsed
 * flags. The trigger callbacks only set and clear the side flags; all timing happens in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class Artillery : InitializeBase
{
    public SpriteRenderer Ssprite;
    public bool bTimerOn, bP1TimerOn, bP2TimerOn, bP3TimerOn, bP4TimerOn;
    public float fProgessSeconds;
    public bool bP1FireReady, bP2FireReady, bP3FireReady, bP4FireReady;
    public GameObject[] CollectorObj;

    public Vector3 v3InitPos;
    public bool bReloadig;

    public float fReloadigTime;
    /// <summary>
    /// This must run before Update changes sprites, because Ssprite is assigned only here. It also
    /// zeroes the charge and records the current position as v3InitPos.
    /// </summary>
    public override void InitializeStart()
    {
      

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        fProgessSeconds = 0;

        bP1FireReady = false;
        bP2FireReady = false;
        bP3FireReady = false;
        bP4FireReady = false;
        Ssprite = gameObject.GetComponent<SpriteRenderer>();
        v3InitPos = gameObject.transform.position;
 
    }

    public void Update()
    {

        // While either bRocketUsed stays true, this resets the charge on every frame, so charging
        // cannot resume until the reload below clears both flags.
        if (CollectorObj[0].GetComponent<Collector>().bRocketUsed || CollectorObj[1].GetComponent<Collector>().bRocketUsed)
        {
            bReloadig = true;
            fProgessSeconds = 0;
        }

        if (bReloadig)
        {
            fReloadigTime += Time.deltaTime;
            Ssprite.sprite = ResourceManager.Instance.Source["CircleGrade0"];
            // Reload time adds up across frames. Once it passes 2 seconds, both bRocketUsed flags
            // are cleared, and that same frame already goes on into charging below.
            if (fReloadigTime > 2)
            {
                fReloadigTime = 0;
                bReloadig = false;
                CollectorObj[0].GetComponent<Collector>().bRocketUsed = false;
                CollectorObj[1].GetComponent<Collector>().bRocketUsed = false;
            }
        }

        if (!bReloadig)
        {
            if (bP1TimerOn || bP2TimerOn)
            {
                // The charge only grows while it is at or below 3, so it can end up one frame's
                // delta above 3 and stays there while a side remains on the pad.
                if (fProgessSeconds <= 3)
                {
                    fProgessSeconds += Time.deltaTime;
                }
            }
            else
            {
                // With no side on the pad, the charge drains at the same rate and both reload
                // flags are dropped every frame; the charge can end one frame's delta below 0.
                if (fProgessSeconds > 0)
                {
                    fProgessSeconds -= Time.deltaTime;
                }

                if (!bP1TimerOn)
                {
                    CollectorObj[0].GetComponent<Collector>().bRocketReload = false;
                    CollectorObj[1].GetComponent<Collector>().bRocketReload = false;
                }
                else if (!bP2TimerOn)
                {
                    CollectorObj[0].GetComponent<Collector>().bRocketReload = false;
                    CollectorObj[1].GetComponent<Collector>().bRocketReload = false;
                }
            }


            // Grades stack by overwriting. At 1.5 s the sprite goes to CircleGrade1 and then
            // CircleGrade2; at 2.5 s it ends on CircleGrade3 and triggers the reload.
            if (fProgessSeconds > 0)
            {
                Ssprite.sprite = ResourceManager.Instance.Source["CircleGrade1"];
                if (fProgessSeconds >= 1)
                {
                    Ssprite.sprite = ResourceManager.Instance.Source["CircleGrade2"];
                }
                if (fProgessSeconds >= 2)
                {
                    Ssprite.sprite = ResourceManager.Instance.Source["CircleGrade3"];

                    // At 2 s or more with a side on the pad, the sound plays and both
                    // bRocketReload flags are set again on every frame this holds.
                    if (bP1TimerOn)
                    {
                        SoundManager.me.P1RocketReload();
                        CollectorObj[0].GetComponent<Collector>().bRocketReload = true;
                        CollectorObj[1].GetComponent<Collector>().bRocketReload = true;
                    }
                    else if (bP2TimerOn)
                    {
                        SoundManager.me.P1RocketReload();
                        CollectorObj[0].GetComponent<Collector>().bRocketReload = true;
                        CollectorObj[1].GetComponent<Collector>().bRocketReload = true;
                    }
                }
            }
            else if (fProgessSeconds <= 0)
            {
                Ssprite.sprite = ResourceManager.Instance.Source["CircleGrade0"];
            }
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        // Only colliders that are one of CollectorObj count, and only within 0.5 units of the
        // centre. A collector touching the pad's edge starts nothing until OnTriggerStay2D sees it
        // closer.
        for (int i = 0; i < CollectorObj.Length; i++)
        {
            if (CollectorObj[i] == col.gameObject)
            {
                float distance = Vector3.Distance(CollectorObj[i].transform.position, this.transform.position);
                if (distance <= 0.5f)
                {
                    int P = col.GetComponent<Collector>().nPlayerNo;

                    // Player numbers outside 1 to 4 set no flag.
                    if (P == 1 || P == 3)
                    {
                        SoundManager.me.P2RocketReload();
                        SoundManager.me.P1RocketReload();
                        bP1TimerOn = true;
                    }
                    if (P == 2 || P == 4)
                    {
                        SoundManager.me.P2RocketReload();
                        bP2TimerOn = true;
                    }
                }
            }
        }


    }


    void OnTriggerStay2D(Collider2D col)
    {
        for (int i = 0; i < CollectorObj.Length; i++)
        {
            if (CollectorObj[i] == col.gameObject)
            {
                float distance = Vector3.Distance(CollectorObj[i].transform.position, this.transform.position);
                if (distance <= 0.5f)
                {
                    int P = col.GetComponent<Collector>().nPlayerNo;

                    if (P == 1 || P == 3)
                    {
                        bP1TimerOn = true;
                    }
                    if (P == 2 || P == 4)
                    {
                        bP2TimerOn = true;
                    }
                }
                else
                {
                    // Off the centre while still on the pad counts as leaving it.
                    OnTriggerExit2D(col);
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        for (int i = 0; i < CollectorObj.Length; i++)
        {
            if (CollectorObj[i] == col.gameObject)
            {
                // The flag clears wherever the exit happens, also within 0.5 (a collector that is
                // turned off or moved away while on the centre).
                int P = col.GetComponent<Collector>().nPlayerNo;

                if (P == 1 || P == 3)
                {
                    bP1TimerOn = false;
                }
                if (P == 2 || P == 4)
                {
                    bP2TimerOn = false;
                }
            }
        }
    }
}
