/*
 * Moves two navigation agents to their targets, then scrolls the camera up and reopens two gates.
 * NavMove sends agent i to Target[i] with EndMove as the callback. When the second callback
 * arrives, EndMove stops both agents, resets the count and starts CameraMove. CameraMove turns
 * camera follow off, moves the camera up until y passes CameraMinY, then restores follow with
 * CameraMinY as the new lower limit, frees movement, updates the boss and opens both gates. Awake
 * must run before InitializeStart, because it allocates Complete.
 */
using System.Collections;
using UnityEngine;

public class MB218_Page2Move : InitializeBase
{
    /// <summary>
    /// 페이지 2 보스 위치 이동
    /// </summary>
    MB218 MB;

    public Transform[] Target; // 이동 할 Pos

    [SerializeField]
    PolyNavAgent[] nav;

    bool[] Complete; // 이동 완료?
    int CompleteCount; // 두 캐릭터가 모두 이동 완료 했는지 체크

    public float CameraMinY = 10.5f;
    public float CameraSpeed;
    bool CameraMoveOn;

    public GateTrigger[] Gates;

    public override void InitializeStart()
    {
        for (int i = 0; i < 2; ++i)
        {
            Complete[i] = false;
        }
        Camera.main.GetComponent<CameraScript>().yMoveMin = 0;
        CompleteCount = 0;
        CameraMoveOn = false;
        print("MB218_Page2Move InitializeStart()");
    }

    void Awake()
    {
        Complete = new bool[2];
        nav = GetComponentsInChildren<PolyNavAgent>();
        MB = FindObjectOfType<MB218>();
    }

    void Update()
    {
        if (CameraMoveOn == true)
        {
            CameraMoveOn = false;
        }
    }

    public void NavMove()
    {
        for (int i = 0; i < 2; ++i)
        {
            nav[i].SetDestination(Target[i].position, EndMove);
            
        }
    }

    void EndMove(bool on)
    {
        CompleteCount++;
        if (CompleteCount == 2)
        {
            for (int i = 0; i < 2; ++i)
            {
                nav[i].Stop();
            }
            StartCoroutine("CameraMove");
            CompleteCount = 0;
        }
    }

    IEnumerator CameraMove()
    {
        Camera.main.GetComponent<CameraScript>().cameraMove = false; // 카메라 따라움직임 꺼줌
        Transform camera = Camera.main.transform;
        while (true)
        {
            camera.Translate(Vector2.up * CameraSpeed * Time.smoothDeltaTime);
            // The check follows the move, so the camera can end up to one frame's step past
            // CameraMinY.
            if (camera.position.y > CameraMinY)
            {
                break;
            }
            yield return null;
        }
        Singleton<GameManager>.Instance.PlayerAndMeleeAttackerMoveOff = false;
        Camera.main.GetComponent<CameraScript>().cameraMove = true; // 카메라 따라움직임 다시 켜줌
        Camera.main.GetComponent<CameraScript>().yMoveMin = CameraMinY;

        MB.OnBerserker(false);
         MB.TriggerEvent = false;
        // 게이트 열어줌.
        Gates[0].GateOpen(false);
        Gates[1].GateOpen(false);
    }
}
