/// <summary>
/// Bank button component whose virtual Init does nothing at this level.
/// </summary>
public class BaseBankButton : BaseBehaviour
{
    public virtual void Init()
    {
        
    }
}
