/// <summary>
/// Only the type is used (MovementControl.MovementPart); no value is read or written.
/// </summary>
public enum MovementPart
{
}
