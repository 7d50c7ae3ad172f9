/*
 * Builds and shows the developer panel from prefabs loaded from Resources, adding entries under
 * contentPanel in call order. AddTitle sets the current title, and each later button, input field
 * or spacing is recorded in that title's m_objs and starts inactive. Button and input handlers
 * first clear the status line, then ask OGBackdoor to show "Command Sent", then run the caller's
 * callback, so a message set by the callback replaces that one. Hide reports back to OGBackdoor so
 * its hide delegate runs.
 */
using UnityEngine;
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine.UI;

public class OGBackdoorPanelScript : MonoBehaviour
{
	public Canvas canvas;
	public Transform contentPanel;
	public GameObject view;
	public Text statusText;

    public delegate void OnClickEvent();
    public delegate void OnEndEditEvent(string str);

	OGBackdoorTitleScript m_currTitle;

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
	}

	/// <summary>
	/// Returns the last IPv4 unicast address found across all interfaces, or null when there is
	/// none or enumeration throws; the exception is only logged.
	/// </summary>
	string GetLocalIPv4()
	{
		string output = null;
		try
		{
			foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
			{
				IPInterfaceProperties adapterProp = item.GetIPProperties();
				foreach (UnicastIPAddressInformation ip in adapterProp.UnicastAddresses)
				{
					if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
					{
						output = ip.Address.ToString();
					}
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log("in GetLocalIPv4: Exception = " + e);
		}
		return output;
	}

	public void Show()
	{
		view.SetActive(true);
		// grab local ip address
        string ipaddr = Network.player.ipAddress;

        // Puts the address reported by Unity's Network.player, with port 8888, in the status line.
        statusText.text = string.Format("Open [ http://{0}:8888 ] in Macbook", ipaddr);
    }

	public void Hide()
	{
		view.SetActive(false);
        TechMgr.Backdoor.OnBackdoorPanelHide();
	}

	public void AddButton(string label, OnClickEvent onClickMethod)
	{
		GameObject childButton = GameObject.Instantiate(Resources.Load<GameObject>("OGBackdoorButton"));
		Button button = childButton.GetComponent<Button>();
		button.GetComponentInChildren<Text>().text = label;
		button.onClick.AddListener(
			() => { SetStatus(string.Empty); TechMgr.Backdoor.SetStatus("Command Sent"); onClickMethod(); }
		);
		childButton.transform.SetParent(contentPanel, false);
        childButton.SetActive(false);

		// A title must have been added first, since the button is stored in m_currTitle.
		m_currTitle.m_objs.Add(childButton);
	}

	public Text AddButtonAndGetText (string label, OnClickEvent onClickMethod)
	{
		GameObject childButton = GameObject.Instantiate(Resources.Load<GameObject>("OGBackdoorButton"));
		Button button = childButton.GetComponent<Button>();
		Text toReturn = button.GetComponentInChildren<Text>();
		toReturn.text = label;
		button.onClick.AddListener(
			() => { SetStatus(string.Empty); TechMgr.Backdoor.SetStatus("Command Sent"); onClickMethod(); }
		);
		childButton.transform.SetParent(contentPanel, false);
		childButton.SetActive(false);

		m_currTitle.m_objs.Add(childButton);

		return toReturn;
	}

	public void AddTitle(string label)
	{
		GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("OGBackdoorTitle"));
		Text text = obj.GetComponent<Text>();
		text.text = label;
		obj.transform.SetParent(contentPanel, false);

		m_currTitle = obj.GetComponent<OGBackdoorTitleScript>();
	}

    public void AddSpacing()
    {
		GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("OGBackdoorSpacing"));
		obj.transform.SetParent(contentPanel, false);

		// A spacing added before any title stays visible; after one, it is grouped under that
		// title and hidden like the other entries.
		if (m_currTitle != null)
		{
			m_currTitle.m_objs.Add(obj);
			obj.SetActive(false);
		}
    }

	public void AddInputField (string placeholderStr, string defaultText, OnEndEditEvent onEndEditMethod)
	{
		GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("OGBackdoorInputField"));
		InputField inputField = obj.GetComponent<InputField>();
		Text text = obj.transform.Find("Placeholder").GetComponent<Text>();
		text.text = placeholderStr;
        inputField.text = defaultText;
		inputField.onEndEdit.AddListener(
			(str) => { SetStatus(string.Empty); TechMgr.Backdoor.SetStatus("Command Sent"); onEndEditMethod(str); }
		);
		obj.transform.SetParent(contentPanel, false);
		obj.SetActive(false);

		// Like buttons, input fields need a current title.
		m_currTitle.m_objs.Add(obj);
	}

    public void SetStatus(string text)
    {
        StopCoroutine("SetStatusWaitingCoroutine");
        statusText.text = text;
    }
}
