using System;

/// <summary>
/// One ball of a rally: the side it comes from, its speed class and its speed change.
/// </summary>
[Serializable]
public class RoundData
{
	public bool IsFromLeft;
	public MovementType MovementType;
	public SpeedType SpeedType;
}
