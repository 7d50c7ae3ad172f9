/// <summary>
/// Plug-in interface with no members of its own beyond IPlugin.
/// </summary>
public interface IOGCrossSell : IPlugin
{
}
