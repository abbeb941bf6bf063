/// <summary>
/// Lazily created shared instance that fetches WindowManager.instance on the first windowManager
/// access and then returns the cached reference.
/// </summary>
class GuiService
{
  private static GuiService _instance;
  private WindowManager _windowManager;

  public GuiService()
  {

  }

  public static GuiService instance
  {
    get
    {
      if (_instance == null)
        _instance = new GuiService();

      return _instance;
    }
  }

  public WindowManager windowManager
  {
    get
    {
      if (_windowManager == null)
        _windowManager = WindowManager.instance;

      return _windowManager;
    }
  }
}
