/// <summary>
/// A parameterless tuner callback, and a tuner interface adding nothing to IPlugin.
/// </summary>
public delegate void OGTunerDelegate();

public interface IOGTuner : IPlugin
{
}
