/// <summary>
/// Plug-in interface declaring nothing beyond IPlugin's three calls.
/// </summary>
public interface IOGFacebook : IPlugin
{
}
