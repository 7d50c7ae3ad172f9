/*
 * Stage table rows read from JSON, one LevelDataObj per stage order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The stage table as JSON: one row per stage order.
/// </summary>
[Serializable]
public class LevelDatas
{
	/// <summary>
	/// Needed so a JSON loader can fill the nested rows of the list.
	/// </summary>
	[Serializable]
	public class LevelDataObj
	{
		public int StageOrder;
		public int Goal;
		public float GroupEasyProb;
		public float GroupNormalProb;
		public float GroupMiddleProb;
		public float GroupHardProb;
		public float GroupExpertProb;
		public float GroupExtremeProb;
		public float EnemySideFrameInterval;
		public float MiddleFrameInterval;
		public float PlayerSideFrameInterval;
		public int RelaxIndex;
		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public string EnemyName = string.Empty;
	}

	public List<LevelDataObj> LevelDataList = new List<LevelDataObj>();
}
