/*
 * Base for cubes that a Collector can select and pull. InitSelect caches the Animator, clears
 * selection and finds a Collector when none is assigned. It must run before CubeSeletBorder or
 * CubeSelectMove, which use the Animator. CubeSelectMove plays Select and, while the cube is
 * selected and within 1.9 units, moves it toward the collector.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(SpriteRenderer))]
public class CubeBase : InitializeBase
{
    private Animator            Ani;                // 큐브 애니메이션
    public Collector            collector;     // 플레이어
    public bool                 bSelected;          // 셀렉팅 여부

    public override void InitializeStart()
    {
        InitSelect();
    }

    protected void InitSelect()
    {
        Ani = GetComponent<Animator>();
        bSelected = false;

        if (collector == null) {                                                // 셀렉터 등록
            collector = FindObjectOfType<Collector>();
        }
    }

    public void CubeSeletBorder(bool On) {                                      // 셀렉터가 범위 내에 두었나?
        bSelected = On;                                                         // 현재 타겟용

        if (bSelected) {
            Ani.Play("Select_before");
        }
        else {
            Ani.Play("Idle");
        }
    }

    public void CubeSelectMove(){

        Ani.Play("Select");
        // Without a collector the distance stays at 2.0, which fails the check below, so the cube
        // does not move.
        float magnitude = 2.0f; // 콜렉터와의 거리가 이 값보다 떨어져있으면 멈춘다!

        if(collector != null){
            magnitude = Vector2.Distance(collector.transform.position, transform.position);
        }

        if(bSelected && magnitude < 1.9 ){
            Vector3 TargetDir = collector.transform.position - transform.position;

            // Example: a 0.02 second step moves the cube 0.014 units toward the collector.
            transform.position += TargetDir.normalized * 0.7f * Time.smoothDeltaTime;
        }
    }
}
