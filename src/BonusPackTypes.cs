/// <summary>
/// Return-bonus packs offered after days away, and the resurrection pack the shop gives once.
/// </summary>
public enum BonusPackTypes
{
	FreezePack,
	FirestormPack,
	RessurectionPack
}
