// Stand-in for PolyNav's PolyNavAgent, the outside 2D path-finding package the boss's page-2 walk
// (MB218_Page2Move) uses; it cannot be had here. There is no navigation mesh: the agent walks
// straight to its goal at 3.5 units per second (PolyNav's default speed), one step each Update,
// and calls back true on arrival. Only the members the game calls: SetDestination and Stop.
using System;
using UnityEngine;

public class PolyNavAgent : MonoBehaviour
{
    const float maxSpeed = 3.5f;

    bool moving;
    Vector2 goal;
    Action<bool> callback;

    /// <summary>Walks straight to goal from the next Update on; callback(true) is called on arrival.
    /// A new destination replaces the one before (whose callback is then not called).</summary>
    public void SetDestination(Vector2 goal, Action<bool> callback)
    {
        this.goal = goal;
        this.callback = callback;
        moving = true;
    }

    /// <summary>Halts the agent where it stands; the pending callback is not called.</summary>
    public void Stop() => moving = false;

    void Update()
    {
        if (!moving) return;
        Vector3 pos = transform.position;
        Vector3 target = new Vector3(goal.x, goal.y, pos.z);
        Vector3 next = Vector3.MoveTowards(pos, target, maxSpeed * Time.deltaTime);
        transform.position = next;
        if (next == target)
        {
            moving = false;
            callback(true);
        }
    }
}
