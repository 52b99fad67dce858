using UnityEngine;

/// <summary>
/// Base of Gunner and Collector, and also the team's parent object. The parent reads its axes (or
/// the joystick offset) and moves its active characters along (fHori_raw, -fVer_raw).
/// </summary>
public class Player : InitializeBase
{
    public static bool bPlayable = true;

    public int nPlayerNo;
    public string horizontal;
    public string vertical;
    public string btnNum;
    public string btnNum2;

    public float fFireDaley;
    public Vector3 v3InitPos;
    public float fixedspeed = 1f;
    public float fDtime_forAI;
    // 눌려 죽는 판정에 쓰는 자기 콜라이더 크기 비율
    public float fPresseddiesize = 0.5f;

    public float fHori_raw;
    public float fVer_raw;

    public AI_Player AI_Player;

    Vector3 v3Joystick;
    const float fMoveSpeed = 4f;

    protected void Awake()
    {
        // 시작 위치 (InitializeStart가 여기로 되돌린다)
        v3InitPos = transform.position;
    }

    protected virtual void Start()
    {
    }

    public override void InitializeStart()
    {
        fHori_raw = 0f;
        fVer_raw = 0f;
        v3Joystick = Vector3.zero;
        fixedspeed = 1f;
    }

    void Update()
    {
        float h = string.IsNullOrEmpty(horizontal) ? 0f : Input.GetAxisRaw(horizontal);
        float v = string.IsNullOrEmpty(vertical) ? 0f : Input.GetAxisRaw(vertical);
        if (h == 0f && v == 0f)
        {
            // The joystick's y is up, the axis's y is down.
            h = v3Joystick.x;
            v = -v3Joystick.y;
        }
        fHori_raw = h;
        fVer_raw = v;

        if (bPlayable && GameManager.me.GS == GameState.Play && !GameManager.me.PlayerAndMeleeAttackerMoveOff)
        {
            Vector3 move = Vector3.ClampMagnitude(new Vector3(fHori_raw, -fVer_raw, 0f), 1f) * fMoveSpeed * Time.deltaTime;
            foreach (Player character in GetComponentsInChildren<Player>())
            {
                if (character != this)
                {
                    character.transform.position += move * character.fixedspeed;
                }
            }
        }
    }

    public void OnJoysticMove(Vector3 offset)
    {
        // A character hands the offset on to its team's parent, which does the moving.
        Player team = transform.parent != null ? transform.parent.GetComponent<Player>() : null;
        if (team != null)
        {
            team.OnJoysticMove(offset);
            return;
        }
        v3Joystick = offset;
    }

    public void Playerdie()
    {
        gameObject.SetActive(false);
        GameManager.me.GameOver();
    }
}

/// <summary>
/// While bAImodeON, the character's ammo pickups are ignored.
/// </summary>
public class AI_Player : MonoBehaviour
{
    public bool bAImodeON;
}
