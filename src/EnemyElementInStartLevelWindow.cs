/// <summary>
/// Hides the element for a zero count and otherwise shows the count in its label.
/// </summary>
internal class EnemyElementInStartLevelWindow : BaseBehaviour
{
    public tk2dTextMesh countLabel;

    public void Init(int count)
    {
        if (count == 0) cachedGameObject.SetActive(false);
        else cachedGameObject.SetActive(true);
        countLabel.text = count.ToString();
    }
}
