/// <summary>
/// Native callbacks: an alert's button index, keyboard text on done, and store closing.
/// </summary>
public delegate void OnAlertDismissedDelegate(int buttonIndex);
public delegate void OnKeyboardDoneEvent(string text);
public delegate void OnAppStoreCloseDelegate();

public interface IOGNativeHelper : IPlugin
{
}
