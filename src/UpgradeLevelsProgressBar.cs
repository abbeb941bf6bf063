/// <summary>
/// Turns on the first Value level sprites and turns the rest off; Value 3 with five sprites shows
/// sprites 0 to 2.
/// </summary>
public class UpgradeLevelsProgressBar : BaseBehaviour
{
    public UnityEngine.GameObject[] levelSprites;

    /// <summary>
    /// Starts at -1, so the first assignment of any level refreshes the sprites.
    /// </summary>
    private int _value = -1;

    public int Value
    {
        get
        {
            return this._value;
        }
        set
        {
            if (this._value != value)
            {
                this._value = value;
                for (int i = 0; i < this.levelSprites.Length; i++)
                {
                    if (i < this._value)
                    {
                        this.levelSprites[i].SetActive(true);
                    }
                    else
                    {
                        this.levelSprites[i].SetActive(false);
                    }
                }
            }
        }
    }
}
