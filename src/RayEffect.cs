/*
 * Draws a beam from StartPos whose far end chases the target player at Speed units per second,
 * carrying AttackRange with it while the texture scrolls.
 */
using UnityEngine;


public class RayEffect : MonoBehaviour
{
    public Transform StartPos;
    public Vector3 EndPos;
    LineRenderer renderer;
    MB218_Attack MB_Atk;
    MB218 MB;

    Vector3 Dir;
    public float Speed;

    public Transform AttackRange;
    public bool Move = false;    

    void Init()
    {
        if (MB_Atk == null)
        {
            MB_Atk = FindObjectOfType<MB218_Attack>();
            MB = MB_Atk.GetComponent<MB218>();
        }
        if (renderer == null)
        {
            renderer = GetComponent<LineRenderer>();
        }
    }
	// Use this for initialization
	void Start ()
    {
        Init();
		if(renderer !=null)
        {
            renderer.sortingLayerName = "animation";
            renderer.sortingOrder = 40;
        }
	}


    /// <summary>
    /// OnEnable runs before Start on first activation, so it calls Init itself. With Move set, the
    /// beam's end starts at the position saved when the attack began.
    /// </summary>
    void OnEnable()
    {
        Init();
        if(Move)
        {
            renderer.SetPosition(0, StartPos.position);
            EndPos = MB_Atk.PlayerCurrentPos;
            renderer.SetPosition(1, EndPos);
        }

    }
	// Update is called once per frame
	void Update ()
    {
        if (Move)
        {
            // Scrolls 5 texture units per second on the shared material, so every renderer using
            // that material scrolls too.
            renderer.sharedMaterial.mainTextureOffset += new Vector2(-Time.deltaTime * 5, 0);
            Dir = MB.Player[(int)MB.TargetPlayer].position - EndPos;
            Dir.Normalize();
            EndPos += Dir * Time.smoothDeltaTime * Speed;

            renderer.SetPosition(1, EndPos);
            AttackRange.position = EndPos;
            
        }
    }
}
