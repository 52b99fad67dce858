using UnityEngine;

/// <summary>
/// A melee enemy. Death takes its group out (the object Attack_melee_Factroy.Resurrection turns
/// back on) and starts MeleeFactroy's count to bring it back.
/// </summary>
public class Enemy_Player : MonoBehaviour
{
    public void Death()
    {
        GameObject group = gameObject;
        MeleeFactroy factory = Singleton<MeleeFactroy>.Instance;
        if (factory != null)
        {
            // 이 적을 품은 AttackMelees의 부모가 그룹이다
            foreach (Attack_melee_Factroy gate in factory.GetComponentsInChildren<Attack_melee_Factroy>())
            {
                Transform groupRoot = gate.AttackMelees.transform.parent;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (t == groupRoot)
                    {
                        group = groupRoot.gameObject;
                    }
                }
            }
            factory.g_Creating = true;
        }
        group.SetActive(false);
    }
}
