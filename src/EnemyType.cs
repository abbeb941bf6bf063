/// <summary>
/// Enemy kinds, named as in the data files. The order counts: ground units up to lazy, and the
/// nine wave types before outequip, the troops a carrier drops.
/// </summary>
public enum EnemyType
{
	footman,
	doubleman,
	bomber,
	lazy,
	car,
	armored,
	rider,
	zeppelin,
	battleship,
	outequip
}
