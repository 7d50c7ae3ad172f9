using UnityEngine;

/// <summary>
/// Base of every plug-in. OGTech adds each one to its own GameObject, calls Init once, registers
/// its backdoor entries when the backdoor opens, and forwards the application pause.
/// </summary>
public abstract class BasePlugin : MonoBehaviour, IPlugin
{
	protected bool m_logEnabled = OGKey.EnableTechLogs;

	public bool LogEnabled
	{
		get { return m_logEnabled; }
		set { m_logEnabled = value; }
	}

	public abstract void Init();

	public virtual void _RegisterBackdoor()
	{
	}

	public virtual void _OnApplicationPause(bool pauseStatus)
	{
	}

	/// <summary>
	/// Shows the plug-in's full-screen ad at once. Ad plug-ins override it.
	/// </summary>
	public virtual void ShowFullAd()
	{
	}

	/// <summary>
	/// Called once the caller's conditions and timing for the identifier are met.
	/// </summary>
	public virtual void ShowFullAdIfConditionsAndTimingOk(string identifier)
	{
		ShowFullAd();
	}
}
