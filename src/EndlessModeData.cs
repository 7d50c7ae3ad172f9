using System;

/// <summary>
/// The record of one endless mode (Eyesight, Concentrate or Invert).
/// </summary>
[Serializable]
public class EndlessModeData
{
	public bool HasPlay = false;
	public bool HasModeIntroShow = false;
	/// <summary>
	/// Returns for Eyesight and Invert, seconds for Concentrate.
	/// </summary>
	public float BestScore = 0f;
	public string ScoreClass = string.Empty;
	/// <summary>
	/// "RRGGBBAA" for OGGameUtil.HexToColor.
	/// </summary>
	public string BadgeColor = "FFFFFFFF";
	public int RetryCount = 0;
}
