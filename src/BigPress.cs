using UnityEngine;

/// <summary>
/// Marks a stage that shows the BigPress tip (MsgDirector only tests that one is there).
/// </summary>
public class BigPress : MonoBehaviour
{
}
