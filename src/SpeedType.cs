/// <summary>
/// Speed change stored in RoundData; numbered from 0, unlike SecondVariation's 1 to 5.
/// </summary>
public enum SpeedType
{
	Nothing,
	Impulse,
	ImpulseEaseIn,
	ImpulseEaseOut
}
