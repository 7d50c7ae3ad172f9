/*
 * Reads Unity's Application to tell the editor, Android and iOS apart.
 */
using UnityEngine;

public static class OGPlatform
{
	public static bool IsEditor
	{
		get { return Application.isEditor; }
	}

	/// <summary>
	/// In the editor the platform names the editor, so this is false there.
	/// </summary>
	public static bool IsAndroid
	{
		get { return Application.platform == RuntimePlatform.Android; }
	}

	public static bool IsIOS
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer; }
	}
}
