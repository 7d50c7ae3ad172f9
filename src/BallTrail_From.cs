/*
 * Adds frame indices, two frame intervals, a sequence name and an effect position to the trail
 * base, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallTrail_From : BallTrail
{
    public int HitBackStartFrame;
    public int HitBackEndFrame;
    public int TouchTableFrame;
    public int ChangeToLoseTrailFrame;
    public string LoseBallSequence;
    public float MiddleFrameInterval;
    public float ManSideFrameInterval;
    public Vector3 TouchEffectPos;
}
