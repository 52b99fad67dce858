/*
 * A menu button that passes its index to the MenuManager singleton when pressed, or on its first
 * drag.
 */
using UnityEngine;

public class MenuBtn : MonoBehaviour
{
	public int Num;
    private float time;
    private bool On;
    private bool MoveOn;
    private int dir;

	private float MaxTime = 2;  /* 보간 총 소요시간 */
	private float Speed = 2;    /* 보간으로 날라가는 속도 */
	private float MaxPosX = 60; /* 버튼 x축 최댓값 */
	private float MinPosx = 40; /* 버튼 x축 최솟값 */

	void Awake () 
	{
        // The index is the name after its first five characters, so "Menu_3" gives 3. If the rest
        // is not a number, int.Parse throws.
        Num = int.Parse(transform.name.Substring(5));
	}
	
	void Update () 
	{
	}

	void OnMouseDown()
	{
        dir = On ? 1 : -1;
		Singleton<MenuManager>.Instance.OnMenuBtnSet(Num);
	}

	void OnMouseDrag()
	{
        if (!On)
        {
            Singleton<MenuManager>.Instance.OnMenuBtnSet(Num);
            On = true;
        }
	}

    void OnMouseUp()
    {
        print(this.gameObject.name);
    }
}
