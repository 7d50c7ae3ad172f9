/// <summary>
/// Plug-in interface declaring nothing beyond IPlugin's Init, backdoor and pause calls.
/// </summary>
public interface IOGRateUs : IPlugin
{
}
