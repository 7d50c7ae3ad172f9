/// <summary>
/// Plug-in interface with nothing of its own beyond IPlugin.
/// </summary>
public interface IOGRemote : IPlugin
{
}
