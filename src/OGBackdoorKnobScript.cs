using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OGBackdoorKnobScript : MonoBehaviour
{
	const string PointerDownString = "#";
	const float totalDistanceMovedRequired = 1500.0f;

	public Text text;
	public Button knobButton;
	public GameObject viewPanel;
	public Canvas canvas;

	void Start()
	{
        CanvasScaler canvasScaler = canvas.GetComponent<CanvasScaler>();

        if (OGKey.IsPortrait)
          {
           canvasScaler.referenceResolution = new Vector2(640, 1136);
          }
        else
          {
           canvasScaler.referenceResolution = new Vector2(1136, 640);
          }

        // FO-766
        text.text = string.Format("{0}Unity {1}, App v{2}" +
								  "\nOGEngine-v{3}", 
								  OGKey.IsDevMode ? "[IN DEV] :" : string.Empty,
								  UnityVersion,
								  OGKey.AppVersion,
								  TechMgr.EngineVersion);

        if (OGPlatform.IsAndroid)
        {
            text.text += "\nAndroid Build Number: " + OGKey.AndroidBuildNumber;
        }
        else if (OGPlatform.IsIOS)
        {
            text.text += "\nIOS Build Number: " + OGKey.IOSBuildNumber;
        }
    }

    IEnumerator HideKnobButtonText()
    {
        text.gameObject.SetActive(true);
        yield return new WaitForSeconds(3.00f);
        text.gameObject.SetActive(false);
    }

	public void SetRemoteConfigVersion(string remoteConfigSource, int remoteConfigVersion)
	{
        text.text = string.Format("{0}Unity {1}, App v{2},\nOGEngine-v{3}, Config {4}-v{5}", OGKey.IsDevMode ? "[IN DEV] :" : string.Empty, UnityVersion, OGKey.AppVersion, TechMgr.EngineVersion, remoteConfigSource, remoteConfigVersion);

        if (OGPlatform.IsAndroid)
        {
            text.text += "\nAndroid Build Number: " + OGKey.AndroidBuildNumber;
        }
        else if (OGPlatform.IsIOS)
        {
            text.text += "\nIOS Build Number: " + OGKey.IOSBuildNumber;
        }
	}

	public void AddText(string addedText)
	{
		text.text += addedText;
	}

	public void SetTextColor(Color color)
	{
		text.color = color;
	}

	public void SetViewActive(bool active)
	{
		viewPanel.SetActive(active);
	}

    public void SetViewPanelPosition(BackdoorKnobPosition knobPosition)
    {
        RectTransform buttonRect = knobButton.GetComponent<RectTransform>();

        float x = 0f;
        float y = 0f;

        if (knobPosition == BackdoorKnobPosition.BottomLeft)
        {
            x = 0f;
            y = 0f;
            text.alignment = TextAnchor.MiddleLeft;
        }
        else if (knobPosition == BackdoorKnobPosition.BottomMiddle)
        {
            x = 0.5f;
            y = 0f;
            text.alignment = TextAnchor.MiddleCenter;
        }
        else if (knobPosition == BackdoorKnobPosition.BottomRight)
        {
            x = 1f;
            y = 0f;
            text.alignment = TextAnchor.MiddleRight;
        }
        else if (knobPosition == BackdoorKnobPosition.TopLeft)
        {
            x = 0f;
            y = 1f;
            text.alignment = TextAnchor.MiddleLeft;
        }
        else if (knobPosition == BackdoorKnobPosition.TopMiddle)
        {
            x = 0.5f;
            y = 1f;
            text.alignment = TextAnchor.MiddleCenter;
        }
        else if (knobPosition == BackdoorKnobPosition.TopRight)
        {
            x = 1f;
            y = 1f;
            text.alignment = TextAnchor.MiddleRight;
        }

        buttonRect.pivot = new Vector2(x, y);
        buttonRect.anchorMin = new Vector2(x, y);
        buttonRect.anchorMax = new Vector2(x, y);
    }

	static string UnityVersion
	{
		get
		{
			#if UNITY_EDITOR && !UNITY_4_7
				return Application.unityVersion;
			#else
				#if UNITY_EDITOR
					return Application.unityVersion;
				#else
					return "Not in Unity Editor";
				#endif
			#endif
		}
	}
}
