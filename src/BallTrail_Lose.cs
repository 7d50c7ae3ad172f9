/*
 * Adds only a single frame interval to the trail base.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallTrail_Lose : BallTrail
{
    public float FrameInterval;
}
