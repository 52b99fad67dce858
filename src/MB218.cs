/*
 * Runs a boss enemy: Update drives a per-frame state machine on ENEMY_state, while timers, damage
 * and HP thresholds move it between idle, chasing a target player, attacking, walking to a laser
 * box and scripted events. Damage flows through Damaged, then DamagedAniEnd, then either FindCube
 * and MovetoCube or HpEvent. At exact HP values 9, 6 and 3, HpEvent switches waypoints, opens
 * gates or starts berserker mode. ModeChange swaps sprites between normal and "_rage" sets.
 * StateAni and TempAniName are shared by every caller: an animation replays only when its name
 * changes or TempAniName has been cleared. OnPowerful makes the boss ignore damage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// AttackInIt fills Effect[j] from OriginalEffect[j], so each Effect array must be at least as long
/// as its OriginalEffect array.
/// </summary>
[System.Serializable]
public class AttackEffect
{
    public GameObject[] OriginalEffect;
    public GameObject[] Effect;
}

/// <summary>
/// Timers are indexed by attack number, where AttackType0..AttackType4 are slots 0..4.
/// </summary>
[System.Serializable]

public class BossState {
    public int MaxHp;
    public float NormalSpeed;
    public float BerserkerSpeed;
    public float BerserkerCooltime;
    public float BerserkerCurrentTime;
    public float[] SkillCurrentTime;
    /// <summary>
    /// Cooldowns in seconds. SkillCoolTimeSetting uses slots 1 and 2 in Normal mode and slots 3 and
    /// 4 in Berserker mode; slot 0 is never timed.
    /// </summary>
    public float[] SkillCooltime = { 0, 4, 5, 5, 4 };
    public BossState() {
        // This runs before Unity applies serialized values, so it copies the field's default;
        // OnBerserker reloads the countdown from BerserkerCooltime whenever berserker starts.
        BerserkerCurrentTime = BerserkerCooltime;
        SkillCurrentTime = new float[5];
    }
}
[RequireComponent(typeof(MB218_Attack))]
public class MB218 : InitializeBase {

    /// <summary>
    /// Update consumes this flag once and applies TestDamage through Damaged.
    /// </summary>
    public bool TestHp;
    public int TestDamage;
    private MB218_Attack MB_Attack;
    public Transform MBPos;
    /// <summary>
    /// EnemyMove switches to melee inside this radius around MBPos; OnDrawGizmos draws the same
    /// radius.
    /// </summary>
    public float AttackLength = 2.0f;
    [HideInInspector]
    public enum TargetPlayers
    {
        Gunner,
        Collecter,
    };
    [HideInInspector]
    public Transform[] Player = new Transform[2];
    public TargetPlayers TargetPlayer;

    /// <summary>
    /// While true, Damaged ignores hits and the gage is hidden. The MOVE and ATTACK branches of
    /// Update clear it.
    /// </summary>
    public bool OnPowerful;
    public bool Attacking;

    public enum ENEMY_DIRECTION
    {
        LeftRight,
        UpDown,
        All
    };

    [HideInInspector]
    public enum MB218_Mode
    {
        Normal,
        Berserker,
    };
    public MB218_Mode eMB218Mode;
    public enum ENEMY_STATE
    {
        Event,
        IDLE,    //대기상태
        MOVE,    //움직이는 상태
        ATTACK,  //공격중
        ATTACKING,  //공격 애니중
        JumpMove,//점프 애니
        Damaged, //데미지 받은 
        TEST,
        Die,
        BrockenBox,
    };
    public enum MB218_AttackType
    {
        /// <summary>
        /// Idle is -1, so AttackType0..4 become 0..4; these match the BossState slots and the
        /// Animator's "AttackType" integer.
        /// </summary>
        Idle = -1,
        AttackType0,
        AttackType1,
        AttackType2,
        AttackType3,
        AttackType4,
    };
    public MB218_AttackType Attack_Type = MB218_AttackType.Idle;
    public ENEMY_STATE ENEMY_state;
    private ENEMY_STATE CurrentEnemy_state;

    PolyNavAgent Nav;
    public float fSpeed;
    public float attackDelayTime = 2.0f;
    Vector3 v3InitPos;
    Quaternion InitQua;

    public int nHp;
    private GameObject gage;
    private GameObject[] gages;
    public GameObject BoxObj;
    [HideInInspector]
    public GameObject[] Bullet = new GameObject[5];
    public GameObject BulletObj;
    int OnSkillNum;
    public BossState Boss = new BossState();

    Vector3 MeleePos = new Vector3(0, 2, 0);
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(MBPos.position, AttackLength);
    }
    //스킬등 사용을 위함
    public List<GameObject> ModeObject = new List<GameObject>();


    [SerializeField]
    public List<AttackEffect> AttackEffects;

    [HideInInspector]
    public Animator Ani;
    [HideInInspector]
    public Transform[] WayPoint;
    [HideInInspector]
    public int WayPointNum;

    public GameObject[] TempModeObject;


    bool MoveChangeFirst;
    Transform MeleeAttackObj;
    bool DamagedAni;
    void Start()
    {
        // Order matters: the pose is cached for InitializeStart, and nHp must be set before
        // GageInit because GageInit sizes its pip array by nHp.
        MB_Attack = GetComponent<MB218_Attack>();
        MB_Attack.AttackEffectInit();
        Ani = GetComponent<Animator>();
        InitQua = gameObject.transform.rotation;
        v3InitPos = gameObject.transform.position;
        nHp = Boss.MaxHp;
        GageInit();

        // 웨이 포인트 검색
        Transform WayPointparent = transform.Find("BossWayPoint");
        // Detaching the waypoint parent keeps the waypoints fixed in the world while the boss
        // translates itself.
        WayPointparent.parent = null;
        WayPoint = new Transform[WayPointparent.childCount];
        for (int i = 0; i < WayPoint.Length; i++)
        {
            WayPoint[i] = WayPointparent.GetChild(i);
        }
        // All distance checks and directions are measured from this child, not from the root
        // transform.
        MBPos = transform.Find("MiddlePos");

        Attack_Type = MB218_AttackType.Idle;
        AttackInIt();

        MeleeAttackObj = transform.Find("AttackEffect/Type0");
        page2 =FindObjectOfType<MB218_Page2Move>();
    }

    /// <summary>
    /// Resets pose, HP, gage, speed and attack timers. An existing TEST or Event state is kept.
    /// </summary>
    public override void InitializeStart()
    {
        gameObject.transform.position = v3InitPos;
        gameObject.transform.rotation = InitQua;
        gameObject.SetActive(true);
        nHp = Boss.MaxHp;
        GageChange();
        fSpeed = Boss.NormalSpeed;
        InitializeAttack();
        Attack_Type = MB218_AttackType.Idle;
        if (ENEMY_state != ENEMY_STATE.TEST && ENEMY_state != ENEMY_STATE.Event)
            ENEMY_state = ENEMY_STATE.IDLE;

        // The first call only sets the flag; later calls also replay "MB218" and return to normal
        // sprites.
        if (MoveChangeFirst)
        {
            StateAni("MB218");
            ModeChange(0);
        }
        MoveChangeFirst = true;
    }

    private void InitializeAttack()
    {
        for (int i = 0; i < Boss.SkillCurrentTime.Length; i++)
        {
            Boss.SkillCurrentTime[i] = 0;
        }
        Attack_Type = MB218_AttackType.Idle;
        WayPointNum = 0;
        TargetPlayer = TargetPlayers.Gunner;
        // Destroys laser boxes from the front of the list until the list is empty.
        while (MB_Attack.LaserBox.Count > 0)
        {
            Destroy(MB_Attack.LaserBox[0]);
            MB_Attack.LaserBox.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns early only for Normal to Normal, so a repeated Berserker request swaps sprites
    /// again. Values other than 0 or 1 keep the mode but still load "_rage" sprites.
    /// </summary>
    public void ModeChange(int mode)//0 == 기본모드 1 == 광폭 모드
    {
        if (eMB218Mode == MB218_Mode.Normal && mode == 0)
            return;
        if (mode == 0)
        {
            eMB218Mode = MB218_Mode.Normal;
        }
        else if (mode == 1)
        {
            eMB218Mode = MB218_Mode.Berserker;
        }
        string name = null;
        for (int i = 0; i < ModeObject.Count; i++)
        {
            // Sprites are renamed by suffix. Example: "arm" becomes "arm_rage" in berserker mode,
            // and Normal mode strips the last 5 characters, so "arm_rage" becomes "arm". Eye
            // sprites always map to "eye" or "eye_rage".
            name = ModeObject[i].GetComponent<SpriteRenderer>().sprite.name;
            if (name.Contains("eye"))
            {
                name = "eye";
                ModeObject[i].GetComponent<SpriteRenderer>().sprite = Singleton<ResourceManager>.Instance.MB218_Source[mode == 0 ? name: name+"_rage"];
            }
            else if (name.Contains("wing"))
            {
                // Wings are shown only in berserker mode, and the center hole's parent is hidden
                // only in berserker mode.
                if (mode == 0)
                    ModeObject[i].GetComponent<SpriteRenderer>().enabled = false;
                else
                    ModeObject[i].GetComponent<SpriteRenderer>().enabled = true;
                continue;
            }
            else if (name.Contains("center_hole"))
            {
                if (mode == 1)
                    ModeObject[i].transform.parent.gameObject.SetActive(false);
                else
                    ModeObject[i].transform.parent.gameObject.SetActive(true);
            }
            else
            {
                print(mode == 0 ? name.Remove(name.Length - 5, 5) : name + "_rage");
                ModeObject[i].GetComponent<SpriteRenderer>().sprite = Singleton<ResourceManager>.Instance.MB218_Source[mode == 0 ? name.Remove(name.Length-5,5) : name + "_rage"];
            }
        }
    }
    /// <summary>
    /// Creates inactive copies at the origin so later attacks can enable them.
    /// </summary>
    private void AttackInIt()
    {
        for (int i = 0; i < AttackEffects.Count; i++)
        {
            for (int j = 0; j < AttackEffects[i].OriginalEffect.Length; j++)
            {
                AttackEffects[i].Effect[j] = Instantiate(AttackEffects[i].OriginalEffect[j], Vector2.zero, Quaternion.identity);
                AttackEffects[i].Effect[j].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Only the sign of y picks the Up or Down clip; x is ignored, and y == 0 plays nothing.
    /// </summary>
    public void MoveDirSprite(float x, float y)
    {
        if (ENEMY_state == ENEMY_STATE.MOVE || ENEMY_state == ENEMY_STATE.BrockenBox)
        {
            if(y>0)
            {
                StateAni("Up");
                return;
            }
            else if (y<0)
            {
                StateAni("Down");
                return;
            }
        }
    }

    /// <summary>
    /// Does nothing unless the game is in Play. The Animator is re-enabled every frame it is found
    /// disabled.
    /// </summary>
    void Update()
    {
        if (Singleton<GameManager>.Instance.GS == GameState.Play)
        {
            if (!Ani.enabled)
            {
                Ani.enabled = true;
            }
            if(TestHp)
            {
                TestHp = false;
                Damaged(TestDamage);
            }
            switch (ENEMY_state)
            {
                case ENEMY_STATE.Event:
                    break;

                case ENEMY_STATE.IDLE://정지 상태일때 할게 없을때
                    EnemyIdle();
                    break;

                case ENEMY_STATE.MOVE://플레이어에게 달려들거나 다가올때
                    if (OnPowerful)
                        OnPowerfulMode(0);
                    EnemyMove();
                    break;

                case ENEMY_STATE.ATTACK://공격 조건이 맞아서 공격 지시
                    if (OnPowerful)
                        OnPowerfulMode(0);
                    EnemyAttack();
                    break;

                case ENEMY_STATE.ATTACKING://애니메이션 실행 대기
                    break;

                case ENEMY_STATE.Damaged://데미지 받음
                    break;
                case ENEMY_STATE.TEST:
                    // In TEST the "TEST" clip plays while the Animator's "State" differs from 6,
                    // the B key forces AttackType3, and MB_Attack.AttackType runs every frame.
                    if (Ani.GetInteger("State") != 6)
                        StateAni("TEST");
                    if (Input.GetKeyDown(KeyCode.B))
                        Attack_Type = MB218_AttackType.AttackType3;
                    MB_Attack.AttackType();
                    break;
                case ENEMY_STATE.Die:
                    break;
                case ENEMY_STATE.BrockenBox:
                    MovetoCube();
                    break;
            }
            // Skill timers advance only in IDLE or MOVE, so attacks, damage and events pause them.
            if (ENEMY_state == ENEMY_STATE.IDLE || ENEMY_state == ENEMY_STATE.MOVE)
                SkillCoolTimeSetting();

        }
    }
    /// <summary>
    /// Loop values i = 1 and 2 map to slots 1 and 2 in Normal mode, or 3 and 4 in Berserker mode.
    /// Example: with a slot 1 cooldown of 4 s, the slot resets after more than 4 s of IDLE or MOVE,
    /// sets AttackType1 and enters ATTACK. If both slots expire in the same frame, the second one
    /// sets the final Attack_Type.
    /// </summary>
    private void SkillCoolTimeSetting()
    {
        for (int i = 1; i < 3; i++)
        {
            if (eMB218Mode == MB218_Mode.Berserker)
                OnSkillNum = i + 2;
            else
                OnSkillNum = i;
            Boss.SkillCurrentTime[OnSkillNum] += Time.smoothDeltaTime;
            if (Boss.SkillCurrentTime[OnSkillNum] > Boss.SkillCooltime[OnSkillNum])
            {
                Boss.SkillCurrentTime[OnSkillNum] = 0;
                if (eMB218Mode == MB218_Mode.Normal)
                    Attack_Type = (OnSkillNum == 1) ? MB218_AttackType.AttackType1 : MB218_AttackType.AttackType2;
                else
                    Attack_Type = (OnSkillNum == 3) ? MB218_AttackType.AttackType3 : MB218_AttackType.AttackType4;
                OnAttack();
            }
        }
    }
    /// <summary>
    /// Starts invulnerable at berserker speed and counts down each frame. After expiry it waits
    /// until the boss is in IDLE or MOVE, then restores normal speed, enters Event and plays
    /// "Berserker_end".
    /// </summary>
    private IEnumerator BerserkerCoolTime()
    {
        OnPowerfulMode(1);
        fSpeed = Boss.BerserkerSpeed;
        while (true)
        {
            Boss.BerserkerCurrentTime -= Time.smoothDeltaTime;
            if (Boss.BerserkerCurrentTime <= 0)
            {
                if (ENEMY_state == ENEMY_STATE.IDLE || ENEMY_state == ENEMY_STATE.MOVE)
                {
                    fSpeed = Boss.NormalSpeed;
                    ENEMY_state = ENEMY_STATE.Event;
                    StateAni("Berserker_end");
                    break;
                }
            }
            yield return null;
        }
    }

	/// <summary>
	/// Passing 0 turns the effect off, and any other value turns it on. The HP gage is shown only
	/// while the boss can be hurt.
	/// </summary>
	public void OnPowerfulMode(int i)//0off 1 on
	{
        OnPowerful = i != 0;
        gage.SetActive(!OnPowerful);
	}

	/// <summary>
	/// Pip i is child i of "gage", so that object needs at least nHp children when this runs.
	/// </summary>
	private void GageInit()
	{
        if (gage == null && transform.Find("gage") != null)
        {
            gage = transform.Find("gage").gameObject;
            gages = new GameObject[nHp];
            for (int i = 0; i < nHp; i++)
            {
                gages[i] = gage.transform.GetChild(i).gameObject;
            }
        }
    }
    /// <summary>
    /// The first nHp pips are active. Example: nHp 7 with 10 pips shows pips 0 to 6 and hides 7 to
    /// 9.
    /// </summary>
    private void GageChange() {
        if (gage != null)
        {
            for (int i = 0; i < gages.Length; i++)
            {
                if (nHp > i)
                    gages[i].SetActive(true);
                else
                    gages[i].SetActive(false);
            }
        }
    }

    int TriggerNum;
    Vector2 TriggerPos;
    Vector2 TriggerDir;
    bool TriggerDamage;
    string TriggerAni;
    public bool TriggerEvent;
    public GateTrigger[] Gates;
    [SerializeField]
    public LaserTrigger[] LaserTriggers1;
    public LaserTrigger[] LaserTriggers2;
    public Vector2 TriggerBox_LaserBrockenPos;
    /// <summary>
    /// Freezes the players and picks a trigger set: LaserTriggers1 when nHp is at least 6,
    /// otherwise LaserTriggers2. TriggerNum ends at the last trigger that is both laser and box, or
    /// 0 if none matches.
    /// </summary>
    void FindCube() {
        Singleton<GameManager>.Instance.PlayerAndMeleeAttackerMoveOff = true;
        TriggerDamage = false;
        TriggerNum = 0;
        int multiple = 0;
        if (nHp < 6)
        {
            for (int i = 0; i < LaserTriggers2.Length; i++)//해피 상자 찾기
            {
                if (LaserTriggers2[i].IsLaser && LaserTriggers2[i].IsBox)
                {
                    multiple++;
                    TriggerNum = i;
                }
            }
        }
        else if(nHp>=6)
        {
            for (int i = 0; i < LaserTriggers1.Length; i++)//해피 상자 찾기
            {
                if (LaserTriggers1[i].IsLaser && LaserTriggers1[i].IsBox)
                {
                    multiple++;
                    TriggerNum = i;
                }
            }
        }
        
        // With two matches the double-box clip is used, and TriggerBox_LaserBrockenPos takes
        // trigger 1 when TriggerNum is 0, otherwise trigger 0. Example: if triggers 0 and 1 match,
        // TriggerNum is 1 and the position comes from trigger 0.
        if (multiple == 2)//해피 상자 중복.
        {
            TriggerAni = "box_Atk2";
            if (nHp < 6)
            {
                TriggerBox_LaserBrockenPos = (TriggerNum == 0)?LaserTriggers2[1].transform.position : LaserTriggers2[0].transform.position;
            }
            else
            {
                TriggerBox_LaserBrockenPos = (TriggerNum == 0) ? LaserTriggers1[1].transform.position : LaserTriggers1[0].transform.position;
            }
        }
        else//해피 상자 한개
        {
            TriggerAni = "box_Atk1";
        }
        Vector2 temp = (nHp < 6) ? LaserTriggers2[TriggerNum].transform.position : LaserTriggers1[TriggerNum].transform.position;
        // The walk target sits 1.2 units above the trigger. The direction is computed once here
        // and MovetoCube reuses it unchanged.
        temp.y += 1.2f;
        // Clearing this forces the next StateAni call to play even if the name repeats.
        TempAniName = string.Empty;
        TriggerPos = temp;
        TriggerDir = temp - (Vector2)MBPos.position;
        TriggerDir.Normalize();
        ENEMY_state = ENEMY_STATE.BrockenBox;
    }

    void MovetoCube() {
        // Within 1 unit the box attack that FindCube chose plays; StateAni skips repeat names, so
        // calling it every frame does not restart the clip.
        if (Vector2.Distance(TriggerPos, MBPos.position) <= 1)
        {
            StateAni(TriggerAni);
            return;
        }
        MoveDirSprite(TriggerDir.x,TriggerDir.y);
        transform.Translate(TriggerDir * Time.smoothDeltaTime * fSpeed);
    }

    /// <summary>
    /// Uses the same nHp threshold as FindCube, so while nHp is unchanged it destroys boxes in the
    /// same set FindCube searched.
    /// </summary>
    public void LaserTriggerBoxDestroy() {
        if (nHp < 6)
        {
            for (int i = 0; i < LaserTriggers2.Length; i++)//해피 상자 찾기
            {
                if (LaserTriggers2[i].IsLaser && LaserTriggers2[i].IsBox)
                {
                    LaserTriggers2[i].DestroyBox();
                }
            }
        }
        else if (nHp >= 6)
        {
            for (int i = 0; i < LaserTriggers1.Length; i++)//해피 상자 찾기
            {
                if (LaserTriggers1[i].IsLaser && LaserTriggers1[i].IsBox)
                {
                    LaserTriggers1[i].DestroyBox();
                }
            }
        }
    }
    /// <summary>
    /// Releases the players frozen by FindCube or by a laser hit, then applies the HP thresholds.
    /// </summary>
    public void LaserTriggerEnd() {
        print(" LaserTriggerEnd() Call");
        Singleton<GameManager>.Instance.PlayerAndMeleeAttackerMoveOff = false;
        HpEvent();
    }

    /// <summary>
    /// Ignored while OnPowerful. Otherwise the chase coroutine stops and HP drops. If the boss
    /// survives, it plays the hurt clip, becomes invulnerable, updates the gage and records whether
    /// the hit was a laser hit, which DamagedAniEnd reads.
    /// </summary>
    public void Damaged(int damage,bool laser = false)
	{
        if (OnPowerful)
            return;
        OnDamaged();
        StopCoroutine("C_NavMove");
        nHp -= damage;
        if (nHp > 0)
        {
            StateAni("Damaged");
            OnPowerfulMode(1);
            GageChange();
            TriggerDamage = laser;
            if (laser)
            {
                Singleton<GameManager>.Instance.PlayerAndMeleeAttackerMoveOff = true;

            }
        }
        else
        {
            OnDie();
        }
    }
    /// <summary>
    /// A laser hit leads to the box walk; any other hit goes straight to the HP thresholds.
    /// </summary>
    public void DamagedAniEnd() {
        print("DamagedAniEnd()");
        if (TriggerDamage)
        {
            print("DamagedAniEnd() = TriggerDamage ");
            FindCube();
        }
        else
        {
            HpEvent();
        }
    }
    /// <summary>
    /// Thresholds use exact equality, so a hit that skips a value also skips that value's event.
    /// Example: nHp 7 hit for 2 becomes 5, which falls through to berserker because 5 &lt; 6 in
    /// Normal mode. Example: nHp 8 drops invulnerability and idles.
    /// </summary>
    public void HpEvent()
    {
        if (nHp == 9)//체력패턴 1 (이동패턴)
        {
            WayPointChange(false);
            StateAni("MB218_Hp_MoveEvent");
            return;
        }
        else if (nHp == 6)//체력패턴 2 (이동패턴 + 게이트 오픈)
        {
            // Both gates open and the players freeze. TriggerEvent makes the next OnIdle enter
            // Event instead of IDLE.
            Gates[0].GateOpen(true);
            Gates[1].GateOpen(true);

            Singleton<GameManager>.Instance.PlayerAndMeleeAttackerMoveOff = true;
            print("Instance.PlayerAndMeleeAttackerMoveOff 멈춤?");
            
            page2.NavMove();
            TriggerEvent = true;
            StateAni("MB218_Hp_MoveEvent");
            Ani.SetBool("WindowUp", true);
            WayPointChange(true);
            return;
        }
        else if (nHp == 3)
        {
            Ani.SetBool("WindowUp", false);
            // OnBerserker runs before WayPointChange, so the boss ends in JumpMove.
            OnBerserker(true);
            WayPointChange(false);
            return;
        }

        else if (nHp == 0)
        {
            return;
        }
        if (nHp < 6 && eMB218Mode == MB218_Mode.Normal)
        {
            OnBerserker(false);
            return;
        }
        OnPowerfulMode(0);
        OnIdle();
    }

	/// <summary>
	/// Stopping all coroutines also ends the berserker countdown and the chase.
	/// </summary>
	private void OnDie()
    {
        StopAllCoroutines();
        ENEMY_state = ENEMY_STATE.Die;
        StateAni(ENEMY_state.ToString());
    }

    public MB218_Page2Move page2;
    /// <summary>
    /// Flips the target between index 0 and 1, advances the waypoint index and enters JumpMove
    /// unless the boss is in TEST.
    /// </summary>
    private void WayPointChange(bool Berserker) {
        TargetPlayer = (TargetPlayers)((TargetPlayer == 0) ? 1 : 0);
        WayPointNum++;
        MB_Attack.OnShelid(0);

        if (ENEMY_state != ENEMY_STATE.TEST)
            ENEMY_state = ENEMY_STATE.JumpMove;
    }
    /// <summary>
    /// Reloads the countdown. A moving start adds 5 s (cooldown 10 gives 15) and plays a move clip;
    /// without a move, only Normal mode plays "Berserker". The coroutine is restarted by name so
    /// only one countdown runs.
    /// </summary>
    public void OnBerserker(bool BossMove)
    {
        Boss.BerserkerCurrentTime = Boss.BerserkerCooltime;
        if(BossMove)
        {
            if(eMB218Mode == MB218_Mode.Berserker)
                StateAni("MB218_Hp_MoveEvent");
            else
                StateAni("BerserkerMove");
            Boss.BerserkerCurrentTime +=5;
        }
        else if (eMB218Mode == MB218_Mode.Normal)
        {
            StateAni("Berserker");
        }
        StopCoroutine("BerserkerCoolTime");
        StartCoroutine("BerserkerCoolTime");
    }
    private void BerserkerChangeEnd()
    {
        OnPowerfulMode(0);
        OnIdle();  
    }
    string TempAniName;
    /// <summary>
    /// Plays a clip only when its name differs from the last one, so calls made every frame do not
    /// restart it.
    /// </summary>
    private void StateAni(string name) {
        if (TempAniName != name)
        {
            TempAniName = name;
            Ani.Play(name);
        }
    }
    /// <summary>
    /// TriggerEvent is consumed once and sends the boss to Event. Otherwise attack data is cleared
    /// and the boss returns to IDLE unless it is in TEST.
    /// </summary>
    public void OnIdle()
    {
        if (TriggerEvent)
        {
            ENEMY_state = ENEMY_STATE.Event;
            TriggerEvent = false;
        }
        else
        {
            OnAttackIdle();
            if (ENEMY_state == ENEMY_STATE.TEST)
                return;
            ENEMY_state = ENEMY_STATE.IDLE;
        }
    }

    /// <summary>
    /// The guard prevents retriggering. The up or down clip is chosen by the target's height
    /// relative to MBPos.
    /// </summary>
    private void OnMeleeAttack()
    {
        if (ENEMY_state != ENEMY_STATE.ATTACK && Attack_Type != MB218_AttackType.AttackType0)
        {
            Attack_Type = MB218_AttackType.AttackType0;
            ENEMY_state = ENEMY_STATE.ATTACK;
            if (Player[(int)TargetPlayer].position.y > MBPos.transform.position.y)
                StateAni("MB218_AttackType0_up");
            else
                StateAni("MB218_AttackType0_down");
        }
    }
    private IEnumerator melee() {// 임시 처리용 근접
        yield return new WaitForSeconds(1.0f);
        print("공격");
        OnIdle();
    }
    public void OnAttack()
	{
		ENEMY_state = ENEMY_STATE.ATTACK;
		// The clip name comes from the enum name; for example, AttackType2 plays
		// "MB218_AttackType2".
		StateAni("MB218_" + Attack_Type);
    }
    public void OnAttacking()
    {
        ENEMY_state = ENEMY_STATE.ATTACKING;
    }//공격 중!
    public void OnDamaged()
    {
        ENEMY_state = ENEMY_STATE.Damaged;
    }


    /// <summary>
    /// IDLE lasts one frame: it switches to MOVE and starts the chase.
    /// </summary>
    public void EnemyIdle() {
        ENEMY_state = ENEMY_STATE.MOVE;
        NavMove();
    }
   
    public void EnemyMove()
	{
		if (Vector2.Distance(Player[(int)TargetPlayer].position, MBPos.position) < AttackLength)
		{
			OnMeleeAttack();
		}
	}

    /// <summary>
    /// Restarting by name keeps at most one chase coroutine running.
    /// </summary>
    public void NavMove()
    {
        StopCoroutine("C_NavMove");
        StartCoroutine("C_NavMove");
    }
    /// <summary>
    /// The target position is captured once, so the boss walks to where the player was. The loop
    /// ends when the state leaves MOVE or when the boss comes within 0.7 units; OnIdle then returns
    /// it to IDLE, and the next frame's EnemyIdle starts a new chase.
    /// </summary>
    private IEnumerator C_NavMove()
    {
        Vector2 start = Vector2.zero;
        Vector2 end = Player[(int)TargetPlayer].position;
        Vector2 dir = Vector2.zero;
        bool move = true;
        TempAniName = string.Empty;
        while (move && ENEMY_state == ENEMY_STATE.MOVE )
        {
            
            start = MBPos.position;
            dir = end - start;
            dir.Normalize();
            MoveDirSprite(dir.x, dir.y);
            transform.Translate(dir * Time.smoothDeltaTime * fSpeed);
            if (Vector2.Distance(end, MBPos.position) <= 0.7f)
            {
                OnIdle();
                move = false;
            }
            yield return null;
        }
    }
    /// <summary>
    /// ATTACK lasts one frame: the attack runs once, then ATTACKING waits.
    /// </summary>
    public void EnemyAttack()
	{
        MB_Attack.AttackType();
        OnAttacking();
    }

    /// <summary>
    /// Writes -1 to the Animator's "AttackType" integer.
    /// </summary>
    public void OnAttackIdle() {
        Attacking = false;
        Attack_Type = MB218_AttackType.Idle;
        Ani.SetInteger("AttackType", (int)Attack_Type);
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        // The bullet is destroyed even while OnPowerful; only the damage is ignored then.
        if (col.gameObject.tag == "Bullet")
        {
            Destroy(col.gameObject);
            Damaged(1);
        }


    }
}
