/// <summary>
/// Return-bonus packs offered after days away.
/// </summary>
public enum BonusPackTypes
{
	FreezePack,
	FirestormPack
}
