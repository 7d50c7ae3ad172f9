using System;

/// <summary>
/// The tuning values of one stage in an ABSet (OGTuner.stageParam).
/// </summary>
[Serializable]
public class StageParameters
{
}
