/// <summary>
/// What a StandaloneBlock changes when its platform matches: the object (Active, Inactive,
/// ActiveInFreeVersion) or its collider (ActiveCollider, InactiveCollider).
/// </summary>
public enum StandaloneStatus
{
	Active,
	Inactive,
	ActiveCollider,
	InactiveCollider,
	ActiveInFreeVersion
}
