/*
 * Moves MoveObject through a list of child node transforms in FixedUpdate, but only in
 * GameState.Play. ONE stops at the end, LOOP returns to node 0 and PINGPONG reverses. In edit
 * mode, Update clamps StartNode, adds or removes child nodes to match NodeCount and snaps
 * MoveObject to the start node. Awake records the starting pose. InitializeStart restores it,
 * recomputes TargetNode and NodeStep and resumes MOVE. Nodes flagged in Ani fire an animator
 * trigger named by the node index and put the bot in ANI until OnMove.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PatrolBot : InitializeBase
{
    public enum Bot_IMAGE
    {
        UP,
        DOWN,
    }

    public enum Bot_TYPE
    {
        ONE,
        LOOP,
        PINGPONG
    }

    public enum Bot_STATE
    {
        IDLE,
        MOVE,
        ANI,
        DIE
    }

    [Header("------입력변수-----")]
    [Tooltip("이미지 방향")]
    public  Bot_IMAGE   ImageDir;
    [Tooltip("반복종류")]
    [SerializeField]
    private Bot_TYPE    Bot_Type;
    [Tooltip("움직이는 위치 개수")]
    public int          NodeCount;
    [Tooltip("이동 속도")]
    public float        Speed;
    [Tooltip("회전 속도")]
    public float        RoateSpeed = 5.0f;
    [Tooltip("회전 여부")]
    public bool         Rotate;
    [Tooltip("시작위치")]
    public int          StartNode;
    [Tooltip("애니메이션 여부")]
    public List<bool>   Ani;

    /// <summary>
    /// Captured in Awake so each restart returns to the scene pose.
    /// </summary>
    Vector3             v3InitPos;
    Quaternion          InitQua;

    public Transform MoveObject;

    public List<Transform> NodePos;
    int FirstNode;

	Animator animator;

    [Space]
    [Header("--------------------")]
    public Bot_STATE Bot_state = Bot_STATE.MOVE;

    /// <summary>
    /// TargetNode is the index of the node being approached. NodeStep is the step added on arrival,
    /// either +1 or -1.
    /// </summary>
    int TargetNode = 1;
    int NodeStep = 1;

    void OnDrawGizmos()
    {
        // Draws MoveObject's forward axis in red in the scene view.
        Debug.DrawRay(MoveObject.transform.position, MoveObject.transform.forward, Color.red);
    }

    public override void InitializeStart()
    {
        MoveObject.transform.position = v3InitPos;
        MoveObject.transform.rotation = InitQua;
        NodeStep = 1;
        // A start on the last node needs a special target. Example: NodeCount 4 and StartNode 3
        // give PINGPONG target 2 with step -1, and LOOP target 0. ONE keeps the TargetNode it
        // already had.
        if (NodeCount == StartNode + 1)
        {
            if (Bot_Type == Bot_TYPE.PINGPONG)
            {
                TargetNode = StartNode - 1;
                NodeStep = -1;
            }
            else if (Bot_Type == Bot_TYPE.LOOP)
            {
                TargetNode = 0;
            }
        }
        else
        {
            TargetNode = StartNode + 1;
        }
		// The Animator is optional, so the reset trigger is sent only when one exists.
		if(animator != null){
			animator.SetTrigger("Init");
		}
        OnMove();
    }

    void Awake()
    {
        InitQua = MoveObject.transform.rotation;
        v3InitPos = MoveObject.transform.position;
		
		animator = gameObject.GetComponent<Animator>();
    }

    void Update()
    {
        // Application.isEditor is also true in play mode inside the editor, so isPlaying keeps this
        // block to edit mode.
        if (Application.isEditor && !Application.isPlaying)
        {
            Debug.Log("에디터모드만 실행");

            // Keeps StartNode inside 0 to NodeCount-1.
            if(StartNode >= NodeCount){
                StartNode = NodeCount-1;
            }
            else if(StartNode <= 0){
                StartNode = 0;
            }

            if (NodeCount == StartNode + 1)
            {
                if (Bot_Type == Bot_TYPE.PINGPONG)
                {
                    TargetNode = StartNode - 1;
                    NodeStep = -1;
                }
                else if (Bot_Type == Bot_TYPE.LOOP)
                {
                    TargetNode = 0;
                }
            }
            else
            {
                TargetNode = StartNode + 1;
            }

            int curCount = NodePos.Count;


            // New nodes are spawned at node 0 (at the bot while there is none), named by their
            // index, and given a NodeLine. Ani grows with NodePos so both lists keep the same length.
            if (NodeCount > 0 && NodeCount != curCount)
            { 
                if (NodeCount > curCount)
                {   // 값 추가
                    for (int i = 0; i < NodeCount - curCount; i++)
                    {
                        int target = curCount + i;
                        GameObject tempObj = new GameObject(target.ToString());

                        tempObj.transform.parent = gameObject.transform;
                        tempObj.transform.position = (NodePos.Count > 0 ? NodePos[0] : transform).position;
                        tempObj.AddComponent<NodeLine>().Num = target;
                        NodePos.Add(tempObj.transform);
                        Ani.Add(false);
                    }
                }
                else
                {   // 값 감소
                    // Trims from the end of both lists together so NodePos and Ani keep the same
                    // length.
                    for (int i = curCount - NodeCount; i != 0; i--)
                    {
                        DestroyImmediate(NodePos[NodePos.Count - 1].gameObject);
                        NodePos.RemoveAt(NodePos.Count - 1);
                        Ani.RemoveAt(Ani.Count - 1);
                    }
                }
            }

            // Placed once the list matches NodeCount, so a new StartNode already has its node.
            MoveObject.transform.position = NodePos[StartNode].position;
        }
    }

    void FixedUpdate()
    {
        // Only MOVE does work; IDLE, ANI and DIE leave the bot where it is.
        if (Singleton<GameManager>.Instance.GS == GameState.Play)
        {
            switch (Bot_state)
            {

                case Bot_STATE.IDLE:
                    break;
                case Bot_STATE.MOVE:
                    Move();
                    break;
                case Bot_STATE.ANI:
                    break;
            }
        }
    }

    public void OnIdle()
    {
        Bot_state = Bot_STATE.IDLE;
    }

    public void OnMove()
    {
        Bot_state = Bot_STATE.MOVE;
    }

    public void OnDie()
    {
        Bot_state = Bot_STATE.DIE;
    }

    void StartAni()
    {
        Bot_state = Bot_STATE.ANI;
        // The trigger name is the node index as text, for example "2".
        animator.SetTrigger(TargetNode.ToString());
    }

    void StopAni()
    {
        OnMove();
    }

    void Move()
    {
        // A TargetNode of -1 or of NodePos.Count means the end of the path was passed.
        if (TargetNode < NodePos.Count && TargetNode != -1)
        {
            Vector2 curPos;
            Vector2 nextPos;
            Vector2 dir;
            Vector2 newPos;

            curPos = MoveObject.transform.position;
            nextPos = NodePos[TargetNode].position;
            dir = nextPos - curPos;
            dir.Normalize();

            // Example: with Speed 2 and a fixed step of 0.02, the step is 0.04 units (deltaTime in
            // FixedUpdate is the fixed step).
            newPos = dir * Time.deltaTime * Speed;
            newPos = newPos + curPos;

            float fDis = Vector2.Distance(curPos, nextPos);
            float nextDis = Vector2.Distance(newPos, nextPos);

            if (Rotate)
            {
                int flipValue = ImageDir == Bot_IMAGE.UP ? 1 : -1;

                Vector2 v = dir * flipValue;

                // Gives a z angle that turns local up toward dir. Example: dir (1,0) with UP gives
                // -90, which points up to the right. DOWN negates v so local down leads instead.
                float Angle = -Mathf.Atan2(v.x, v.y) * 180 / Mathf.PI;
                // Turning is capped at RoateSpeed*100 degrees per second, 500 with the default 5.
                float TurnedAngle = Mathf.MoveTowardsAngle(MoveObject.transform.eulerAngles.z, Angle, RoateSpeed * 100 * Time.deltaTime);

                MoveObject.transform.eulerAngles = new Vector3(MoveObject.transform.eulerAngles.x, MoveObject.transform.eulerAngles.y, TurnedAngle);
            }

            // Arrival is when the step would not bring the bot closer. The position is still set
            // to newPos, so it may end slightly past the node.
            if (nextDis >= fDis)
            {
                // Ani is indexed by node, which relies on it matching NodePos in length.
                if (Ani[TargetNode])
                {
                    StartAni();
                }

                TargetNode += NodeStep;
            }

            MoveObject.transform.position = newPos;
        }
        else
        {
            // Example: with 4 nodes, passing target 4 flips the step to -1 and sets target 2.
            // Passing -1 flips it to 1 and sets target 1. ONE does nothing here, so the bot stays
            // put.
            if (Bot_Type == Bot_TYPE.PINGPONG)
            {
                NodeStep *= -1;
                TargetNode += NodeStep * 2;
            }
            else if (Bot_Type == Bot_TYPE.LOOP)
            {
                TargetNode = 0;
            }
        }
    }

}
