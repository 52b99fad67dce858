/*
 * Controls a melee enemy group's spawn gate. PlayAni plays the gate animation, and Resurrection
 * moves the group to Pos and reactivates its parent object. Awake caches the Animator these use.
 */
using UnityEngine;
public class Attack_melee_Factroy : MonoBehaviour
{
    public GameObject AttackMelees;
    Transform Attacker;
    Transform Defender;
    public Animator Ani;
    public Transform Pos;

    void Awake()
    {
        Ani = GetComponent<Animator>();
        Attacker = AttackMelees.transform.Find("Attacker_melee");
        Defender = AttackMelees.transform.Find("Defender");
    }

    public void PlayAni()
    {
        Ani.Play("Floor_gate");
    }

    public void Resurrection()
    {
        AttackMelees.transform.position = Pos.position;
        AttackMelees.transform.parent.gameObject.SetActive(true);

    }
}
