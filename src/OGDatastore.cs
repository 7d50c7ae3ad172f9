/// <summary>
/// A parameterless datastore callback, and a datastore interface adding nothing to IPlugin.
/// </summary>
public delegate void OGDatastoreDelegate();

public interface IOGDatastore : IPlugin
{
}
