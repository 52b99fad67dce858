using UnityEngine;

/// <summary>
/// Subclasses must implement InitializeStart; the caller decides when it runs.
/// </summary>
public abstract class InitializeBase : MonoBehaviour
{
    public abstract void InitializeStart();
}
