/// <summary>
/// Plug-in interface that adds no members to IPlugin's three calls.
/// </summary>
public interface IOGGoogleAnalytics : IPlugin
{
}
