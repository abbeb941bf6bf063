/// <summary>
/// State of an attacker: Default (the state it starts in, moving along its path), Move,
/// MoveAndAttack, Attack, and Lost (dead or gone).
/// </summary>
public enum EnemyUnitState
{
	Default,
	Move,
	MoveAndAttack,
	Attack,
	Lost
}
