// Stand-in for the Facebook SDK for Unity (Facebook.Unity, 7.x API): Init completes at once and calls its
// InitDelegate; no sign-in exists here. Calls print a "[Facebook stand-in]" line.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public sealed class FB
	{
		public static void Init(string appId, string clientToken, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests,
			string authResponse, string javascriptSDKLocale, HideUnityDelegate onHideUnity, InitDelegate onInitComplete)
		{
			Debug.Log("[Facebook stand-in] FB.Init(appId " + appId + ", logging " + logging + ", locale " + javascriptSDKLocale + ")");
			if (onInitComplete != null)
				onInitComplete();
		}
	}
}
