/// <summary>
/// Speed class of a ball in RoundData; a new field defaults to Fast, the zero member.
/// </summary>
public enum MovementType
{
	Fast,
	Slow,
	Normal
}
