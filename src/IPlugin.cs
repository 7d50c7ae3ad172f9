/// <summary>
/// What the host (OGTech) calls on every plug-in.
/// </summary>
public interface IPlugin
{
	void Init();
	void _RegisterBackdoor();
	void _OnApplicationPause(bool pauseStatus);
}
