using UnityEngine;

/// <summary>
/// Drives a scaled game clock. Ticks fire only in GameModes.Play, so pausing means leaving that mode or
/// setting the scale to 0.
/// </summary>
class TimeManager : MonoBehaviour
{
    float _currentLevelTime = 0f;
    public float _timeScale = 1.0f;

    public event TickDelegate tickEvent;
    public delegate void TickDelegate(float deltaTime);
    public float timeScale
    {
        get { return _timeScale; }
        // Every assignment fires SpeedChanged, even when the value stays the same. Setting
        // _timeScale directly skips the event.
        set
        {
            _timeScale = value;
            EventDispatcher.instance.FireEvent(EventTypes.SpeedChanged);
        }
    }

    void Awake()
    {
        GameService.instance.timeManager = this;
    }
    void Update()
    {
        if (GameService.instance.mode == GameModes.Play)
        {
            // Scaled step. For example, a 0.02 s frame at scale 2 sends 0.04 to subscribers.
            float deltaTime = Time.deltaTime * timeScale;
            _currentLevelTime += deltaTime;

            if (tickEvent != null)
            {
                tickEvent(deltaTime);
            }
        }
    }
}
