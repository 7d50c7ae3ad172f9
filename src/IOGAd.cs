/// <summary>
/// Ad callbacks: a plain one, a failure with a message, and a reward with its type and amount.
/// </summary>
public delegate void OGAdDelegate();
public delegate void OGAdDelegateFail(string message);
public delegate void OGAdDelegateReward(string type, double amount);

public interface IOGAd : IPlugin
{
}
