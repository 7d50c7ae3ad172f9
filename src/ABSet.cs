using System;
using System.Collections.Generic;

/// <summary>
/// One A/B tuning set; difficultyLevel is recorded in AnalyticsAutoDB.
/// </summary>
[Serializable]
public class ABSet
{
	public string name = string.Empty;
	public int difficultyLevel = 0;
	public GlobalParameters GlobalParameters = new GlobalParameters();
	public List<StageParameters> StageParameters = new List<StageParameters>();
}
