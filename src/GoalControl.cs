/*
 * Pulses the goal sprite's alpha between about 0.3 and 1, at one alpha unit per second.
 * InitializeStart restores the color captured in Awake.
 */
using UnityEngine;

public class GoalControl : InitializeBase
{
    Color InitColor;
    float fadeStep;

    bool fadingOut = true;
    void Awake()
    {
        InitColor = GetComponent<SpriteRenderer>().color;
    }

    // Update is called once per frame
    void Update () {

        Color tempCol = GetComponent<SpriteRenderer>().color;

        // Alpha can overshoot a bound by one frame's step before the direction flips.
        if(tempCol.a <= 0.3f)
        {
            fadingOut = false;
        }
        else if(tempCol.a >= 1.0f)
        {
            fadingOut = true;
        }

        fadeStep = Time.deltaTime;

        if(fadingOut)
        {
            tempCol.a -= fadeStep;
        }
        else
        {
            tempCol.a += fadeStep;
        }

        GetComponent<SpriteRenderer>().color = tempCol;
    }

    public override void InitializeStart()
    {
        GetComponent<SpriteRenderer>().color = InitColor;
    }
}
