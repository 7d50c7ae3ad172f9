/// <summary>
/// How far a FacebookUser's picture has come.
/// </summary>
public enum PictureStatus
{
	None,
	Downloading,
	Downloaded
}
