/*
 * Serializable plain data containers for stage and endless-mode play: stage definitions as read
 * from JSON lists, the per-round movement and direction controls a stage is built from, and
 * per-attempt analytics records. The classes hold no logic; the wrapper classes StageJson and
 * EndlessJson let one object carry every entry, and [System.Serializable] lets Unity's serializer
 * read and write their public fields.
 */
using System.Collections.Generic;

[System.Serializable]
public class MovementControl
{
    public int Round;
    public MovementPart MovementPart;
    public MovementType MoventType;
}

[System.Serializable]
public class DirectionControl
{
    public int Round;
    public bool IsLeft;
}

[System.Serializable]
public class StageData
{
    /// <summary>
    /// Each entry carries its own Round, so the controls for several rounds share one list; both
    /// lists start empty rather than null.
    /// </summary>
    public List<MovementControl> MoventControl = new List<MovementControl>();
    public List<DirectionControl> DirectionControl = new List<DirectionControl>();
    public int StageOrder;
    public int Goal;
    public float FrameInterval;
}

[System.Serializable]
public class StageJson
{
    public List <StageJsonObj> StageJsonObjs = new List<StageJsonObj>();
}

[System.Serializable]
public class StageJsonObj
{
    public int Order;
    public int Goal;
    public string Direction = string.Empty;
    public List<int> SlowRound = new List<int>();

    /// <summary>
    /// A new instance starts with both frame intervals at 0.07.
    /// </summary>
    public float StartFrameInterval = 0.07f;
    public float EndFrameInterval = 0.07f;
    public string EnemyName = string.Empty;
}

[System.Serializable]
public class EndlessJson
{
    public List <EndlessJsonObj> EndlessJsonObjes = new List<EndlessJsonObj>();
}

[System.Serializable]
public class EndlessJsonObj
{
    public string Difficulty = string.Empty;
    public string Direction = string.Empty;
    public List<int> SlowRound = new List<int>();
}

[System.Serializable]
public class EndlessSetsDataObj
{
    public bool IsFromLeft;
    public MovementType MovementType = MovementType.Normal;
}

[System.Serializable]
public class StageModeAnalyticData
{
    public int Level = 1;
    public int Goal;
    /// <summary>
    /// An attempt record begins with DeadAt set to Pass and Level set to 1 until other code
    /// overwrites them.
    /// </summary>
    public string DeadAt = "Pass";
    public string PrevBallType = string.Empty;
    public string CurBallType = string.Empty;
    public float Time;
    public float FrameInterval;
    public float HitFrame;
    public float HitStartFrame;
    public float HitEndFrame;
    public bool IsWrongSide;
    public bool IsDidntSwing;
    public int SweetSpotCount;
    public int AlreadyHitCount;
}

[System.Serializable]
public class EndlessModeAnalyticsData
{
    public int RetryTime;
    public int Score;
    public string PrevBallType = string.Empty;
    public string CurBallType = string.Empty;
    public float Time;
    public float FrameInterval;
    public float HitFrame;
    public float HitStartFrame;
    public float HitEndFrame;
    public bool IsWrongSide;
}
