/*
 * Draws an editor line from this node to the next node of the parent PatrolBot. The last node
 * draws nothing.
 */
using UnityEngine;

public class NodeLine : MonoBehaviour
{
    public int Num;

    void OnDrawGizmos()
    {
        if (transform.parent.GetComponent<PatrolBot>().NodePos.Count != Num + 1)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(transform.position, transform.parent.GetComponent<PatrolBot>().NodePos[Num+1].position);
        }
    }
}
