/// <summary>
/// Timer callbacks getting a second or minute count; IOGStats adds no members.
/// </summary>
public delegate void OnEverySecondDelegate(int second);
public delegate void OnEveryMinuteDelegate(int minute);

public interface IOGStats : IPlugin
{
}
