/// <summary>
/// Six places for the backdoor knob: three along the bottom, three along the top.
/// </summary>
public enum BackdoorKnobPosition
{
	BottomLeft,
	BottomMiddle,
	BottomRight,
	TopLeft,
	TopMiddle,
	TopRight
}
