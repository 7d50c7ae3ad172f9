/// <summary>
/// The speed change of the next ball. The group table stores these as 1 to 5.
/// </summary>
public enum SecondVariation
{
	Nothing = 1,
	Impulse = 2,
	ImpulseEaseIn = 3,
	ImpulseEaseOut = 4,
	SuddenlySlow = 5
}
