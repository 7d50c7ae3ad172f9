/// <summary>
/// Where a cross-sell app stands; a new entry starts as NotYetInstalled.
/// </summary>
public enum CsAppStatus
{
	NotYetInstalled,
	PreparingAd,
	ReadyToServe,
	LimitReached,
	Installed
}
