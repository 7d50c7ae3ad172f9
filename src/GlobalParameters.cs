using System;

/// <summary>
/// The set-wide tuning values of an ABSet (OGTuner.globalParam).
/// </summary>
[Serializable]
public class GlobalParameters
{
}
