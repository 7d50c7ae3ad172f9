/// <summary>
/// Public-field record for one user's name details, profile picture data and score; the picture
/// starts flagged as a silhouette.
/// </summary>
public class FacebookUser
{
	public string id;

	public string name;
	public string firstName;
	public string lastName;
	public string gender;

	public string pictureUrl;
	public string pictureFilename;
	public int pictureWidthInPixel;
	public bool pictureIsSilhouette = true;

	public PictureStatus pictureStatus;

	public int score;
	public string scoreXml;
}
