/*
 * Starts the Facebook SDK when OGKey enables all tech and Facebook and an app id is set; the init
 * callback does nothing.
 */
using Facebook.Unity;
using System.Xml.Serialization;
using UnityEngine;

public class OGFacebook : BasePlugin, IOGFacebook
{
	private string m_facebookAppID;
	private string m_appNamespace;

	public OGFacebook(){	
	}

	public override void Init(){
		
		if (!OGKey.EnableAllTech || !OGKey.EnableOGFacebook) {
			return;
		}
		
		m_facebookAppID	= OGKey.FacebookAppID;
		m_appNamespace	= OGKey.FacebookAppNamespace;
		
		if (!string.IsNullOrEmpty (m_facebookAppID)) {
			// m_logEnabled is passed by value here, so later toggles do not reach the SDK.
			Facebook.Unity.FB.Init (m_facebookAppID, null, true, m_logEnabled, true, false, true, null, "en_US", null, this.OnInitComplete);
		}
	}

	private void OnInitComplete() {
	}


	
}
