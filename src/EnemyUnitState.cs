/// <summary>
/// State of an attacker: Default (the state it starts in, moving along its path), MoveAndAttack (walking its path,
/// shooting when a tower is in reach), Attack (stopped while its attack clip plays), and Lost (dead or gone). Move is
/// the name the end of an attack sets (EnemyUnit.CompleteAttack) for walking on, the same state as MoveAndAttack, which
/// Update moves: the unit goes on along its path and its cannon reloads.
/// </summary>
public enum EnemyUnitState
{
	Default,
	MoveAndAttack,
	Move = MoveAndAttack,
	Attack,
	Lost
}
