/// <summary>
/// Данные бонусов коммандира.
/// </summary>
public class CommanderData
{
    public float fireRateBonusInitialValue;
    public float rangeBonusInitialValue;
    public float damageBonusInitialValue;
    /// <summary>
    /// Six slots each: the reader sets index 0 to zero, and indexes 1 to 5 come from bonus
    /// elements.
    /// </summary>
    public float[] fireRateBonusValues = new float[6];
    public float[] rangeBonusValues = new float[6];
    public float[] damageBonusValues = new float[6];
    public int[] fireRateBonusPrices = new int[6];
    public int[] rangeBonusPrices = new int[6];
    public int[] damageBonusPrices = new int[6];
}
