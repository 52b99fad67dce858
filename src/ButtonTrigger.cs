/*
 * Acts as a pressure button that drives a group of laser boxes. Entering objects tagged MCube,
 * BatteryHole or Player are tracked in obj and turn the button On. Once every linked button in
 * laserTrigger is On, this button and each linked one run OnLaser, which switches lasersBox on for
 * LaserTime seconds. Exits remove tracked objects, and DestroyCubeBox destroys every non-player
 * object pressing the button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonTrigger : InitializeBase
{
    public Laserbox[]       lasersBox;                                  // 컨트롤할 레이저 박스
    public ButtonTrigger[]  laserTrigger;                               // 1개 이상이 될 경우 모두 채워졌는지 판단할 버튼들 
    public bool             On;                                         // 채워졌나
    public float            LaserTime;                                  // 레이지 발사시간
    private float            TempTime;                                  // 레이저 누적시간

    public bool             IsLaser;                                    // 현재 시간 반영
    public bool             IsBox;                                      // 현재 이동 가능한 박스 반영

    [HideInInspector]
    public List<GameObject> obj = new List<GameObject>();               // 현재 눌려져 있는 개체 
    
    public override void InitializeStart()
    {
        obj.Clear();
        On = false;
        IsLaser = false;
        IsBox = false;
    }

    public void FireLaser()
    {
        // Restarting by name resets the loop, and TempTime is cleared, so a restarted laser lasts
        // the full LaserTime.
        StopCoroutine("OnLaser");
        TempTime = 0;
        StartCoroutine("OnLaser");
    }

    IEnumerator OnLaser()
    {   // 레이저 온
        // Each fire switches the boxes on, and the loop switches them off when time runs out.
        LaserBoxSet(true);
        while (true)
        {
            TempTime += Time.smoothDeltaTime;

            // Example: with LaserTime 3 the boxes stay on about three seconds of smoothed frame
            // time.
            if (LaserTime <= TempTime) {                            // 일정시간이 지나면
                TempTime = 0;                                       // 누적 시간을 초기화 시키고
                LaserBoxSet(false);                                 // 레이저 끔
                break;
            }
            yield return null;
        }
    }

    void LaserBoxSet(bool set)
    {
        for (int i = 0; i < lasersBox.Length; i++)
        {
            lasersBox[i].On = set;
        }
    }
    
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("MCube") || col.CompareTag("BatteryHole") || col.CompareTag("Player"))
        {           // 버튼 활성화
            obj.Add(col.gameObject);
            On = true;
            int count = 0;

            // Only linked buttons are counted. With an empty laserTrigger, Length 0 equals count
            // 0, so any single press fires.
            for (int i = 0; i < laserTrigger.Length; i++)
            {
                if (laserTrigger[i].On)
                {
                    count++;
                }
            }

            if (laserTrigger.Length == count)
            {
                // IsBox is set here only when a cube or battery hole completes the set, not a
                // player.
                if (col.CompareTag("MCube") || col.CompareTag("BatteryHole")) {
                    IsBox = true;                                                       // 트리거와 움직이는 큐브가 마주치면 레이저를 발사하기 위해
                }

                IsLaser = true;

                FireLaser();

                // Linked buttons get IsBox set whatever pressed them.
                for (int i = 0; i < laserTrigger.Length; i++)
                {
                    laserTrigger[i].IsLaser = true;
                    laserTrigger[i].FireLaser();
                    laserTrigger[i].IsBox = true;
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("MCube") || col.CompareTag("BatteryHole") || col.CompareTag("Player"))
        {           // 닿이지 않으면 오브젝트 저장 없앳
            obj.Remove(col.gameObject);
        }

        // Checked on every exit, including untagged colliders, so On clears once nothing is
        // tracked.
        if (obj.Count == 0)
        {
            On = false;
        }
        
    }

    public void DestroyCubeBox()
    {
        IsLaser = false;
        IsBox = false;

        int count = 0;
        // count moves only past Player entries. Other entries are removed at count, so the next
        // one shifts in. Example: [Player, Cube, Player] removes the cube and stops with count 2.
        while (obj.Count != count)
        {
            if (obj[count].CompareTag("Player"))
            {       // 처리 예외
                count++;
            }
            else
            {
                bool Delete = false;

                for (int i = 0; i < Singleton<GameManager>.Instance.initBaseObjs.Length; i++)
                {
                    if (obj[count] == Singleton<GameManager>.Instance.initBaseObjs[i].gameObject)
                    {
                        Destroy(obj[count]);
                        Delete = true;
                        break;
                    }
                }

                GameObject TempObj = GameObject.Instantiate(Singleton<ResourceManager>.Instance.GameObjectSource["Effect_PlayerCrush"], obj[count].transform.position, Quaternion.identity);
                Destroy(TempObj, 1f);
                if (!Delete)
                {
                    Destroy(obj[count]);
                    obj.RemoveAt(count);
                }
                else
                {
                    obj.RemoveAt(count);
                }
            }
        }
        
        // If only players remain pressing, On stays true.
        if(obj.Count == 0)
            On = false;
    }

}
