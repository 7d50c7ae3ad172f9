/// <summary>
/// Plug-in interface that declares nothing beyond IPlugin's three calls.
/// </summary>
public interface IOGCrashlytics : IPlugin
{
}
