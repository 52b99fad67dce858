/*
 * Shows a laser-trigger socket whose sprite is swapped every frame to match TakeLaser. Its start
 * position is captured in Start and restored, reactivated, by InitializeStart.
 */
using UnityEngine;

public class BatteryHole : CubeBase
{
    public bool     TakeLaser;
    public Vector3  v3InitPos;
    SpriteRenderer spriteRenderer;

    void Start()
    {
        v3InitPos = transform.position;
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        // Sets up the selection state that CubeBase expects.
        InitSelect();
    }

    void Update()
    {
        if (TakeLaser)
            spriteRenderer.sprite = Singleton<ResourceManager>.Instance.Source["Laser_Trigger_on"];
        else
            spriteRenderer.sprite = Singleton<ResourceManager>.Instance.Source["Laser_Trigger"];
    }

    public override void InitializeStart()
    {
        gameObject.transform.position = v3InitPos;
        gameObject.SetActive(true);
    }
}
