/*
 * Adds a touch frame, two intervals, a sequence name and an effect position, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallTrail_To : BallTrail
{
    public int TouchTableFrame;
    public string LoseBallSequence;
    public float MiddleFrameInterval;
    public float ManSideFrameInterval;
    public Vector3 TouchEffectPos;
}
