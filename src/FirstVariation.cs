/// <summary>
/// How the next ball changes from the last one. The group table stores these as 1 to 4.
/// </summary>
public enum FirstVariation
{
	ChangeNothing = 1,
	ChangeFastSlow = 2,
	ChangeFastSlowAndDirection = 3,
	ChangeDirection = 4
}
