using System;
using System.Collections.Generic;

/// <summary>
/// The analytics record kept through OGDatastore and posted by OGAnalytics.
/// </summary>
[Serializable]
public class AnalyticsAutoDB
{
	[Serializable]
	public class RateUsData
	{
		public string RateUsMode = string.Empty;
		public bool IsPositiveButtonClicked = false;
		public bool IsGoToStore = false;
	}

	public string userGuid = string.Empty;
	/// <summary>
	/// 1 to 5 once the viral survey is answered, -1 before.
	/// </summary>
	public int viralSurveyScore = -1;
	/// <summary>
	/// Index into TunerDB.ABSet; -1 until OGTuner picks a set at random on the first launch.
	/// </summary>
	public int tunerSelectedSetOrder = -1;
	public int tunerSelectedDifficultyLevel = 0;
	/// <summary>
	/// One entry per rate-us prompt.
	/// </summary>
	public List<RateUsData> RateUsDataList = new List<RateUsData>();
}
