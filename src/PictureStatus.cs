/// <summary>
/// Only the type is used (FacebookUser.pictureStatus); no value is read or written.
/// </summary>
public enum PictureStatus
{
}
