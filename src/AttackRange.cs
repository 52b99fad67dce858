using UnityEngine;

/// <summary>
/// The boss's bullet: a player it touches dies, unless GameManager.me.PowerFull.
/// </summary>
public class AttackRange : MonoBehaviour
{
    public MB218 MB;

    void OnTriggerEnter2D(Collider2D col)
    {
        Player player = col.GetComponent<Player>();
        if (player != null && !GameManager.me.PowerFull)
        {
            player.Playerdie();
        }
    }
}
