/// <summary>
/// The three parts of a ball's flight, as timed by the enemy-side, middle and player-side frame
/// intervals.
/// </summary>
public enum MovementPart
{
	EnemySide,
	Middle,
	PlayerSide
}
