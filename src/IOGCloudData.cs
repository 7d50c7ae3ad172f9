/*
 * Callback types for cloud user-data requests; each gets an error string first, then any data.
 */
using System.Collections.Generic;

public delegate void PutUserDataDelegate(string error);
public delegate void GetUserDataDelegate(string error, string data);
public delegate void PutMultipleUserDataDelegate(string error);
/// <summary>
/// Multiple values come back as a key-to-value string dictionary.
/// </summary>
public delegate void GetMultipleUserDataDelegate(string error, Dictionary<string, string> data);
public delegate void OnRequestComplete(string error, string value);

public interface IOGCloudData : IPlugin
{
}
