/// <summary>
/// Checks the screen width every frame. On a change it sets the button icon to match the fullscreen
/// state and fires ScreenResized. ToogleFullScreen only flips the mode, and the icon follows once
/// the width changes.
/// </summary>
public class FullScreenController : BaseBehaviour
{
    public tk2dSprite buttonSprite;

    public string iconFullScreenOn = "fullscreen-on";
    public string iconFullScreenOff = "fullscreen-off";

    private float lastScreenWidth;

    void Start()
    {
        lastScreenWidth = UnityEngine.Screen.width;
        buttonSprite.SetSprite(UnityEngine.Screen.fullScreen ? iconFullScreenOn : iconFullScreenOff);
    }

    void Update()
    {
        if (lastScreenWidth != UnityEngine.Screen.width)
        {
            lastScreenWidth = UnityEngine.Screen.width;
            buttonSprite.SetSprite(UnityEngine.Screen.fullScreen ? iconFullScreenOn : iconFullScreenOff);
            EventDispatcher.instance.FireEvent(EventTypes.ScreenResized);
        }
    }

    void ToogleFullScreen()
    {
        UnityEngine.Screen.fullScreen = !UnityEngine.Screen.fullScreen;
    }
}
