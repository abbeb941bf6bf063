/*
 * Plays a splash screen: both sprites fade in together, hold, then fade out, after which the
 * completion callback runs and the splash object destroys itself. Show resets the alpha and starts
 * this sequence, and Click only shortens the hold phase.
 */
using UnityEngine;
using System.Collections;

class Splash : BaseBehaviour
{
    //Время, после которого сплэш гаснет.
    private float lightingTime = 3f;

    //Время полного включения или полного выключения.
    private float onOffTime = 1f;

    //Признак пропуска.
    private bool skip = false;

    //Спрайт для проигрывания.
    public tk2dSprite splashSprite;

    //Спрайт для проигрывания.
    public tk2dSprite splashSprite1;

    private OnCompleteDelegate onComplete;

    /// <summary>
    /// Запуск сплэша.
    /// </summary>
    /// <param name="_onComplete">По окончании сплэша.</param>
    public void Show(OnCompleteDelegate _onComplete)
    {
        onComplete = _onComplete;

        Color color = splashSprite.color;
        color.a = 0f;
        // Both sprites receive splashSprite's color, so splashSprite1 also takes its RGB values,
        // not just the zero alpha.
        splashSprite.color = color;
        splashSprite1.color = color;

        StartCoroutine("ShowSplashProcess");
    }

    private IEnumerator ShowSplashProcess()
    {
        yield return StartCoroutine(LightOn());
        yield return StartCoroutine(Lighting());
        yield return StartCoroutine(LightOff());
        onComplete();
        Destroy(gameObject);
    }

    private IEnumerator LightOn()
    {
        while (splashSprite.color.a < 1)
        {
            Color color = splashSprite.color;
            // Alpha rises by deltaTime / onOffTime each frame; with onOffTime 1 at 60 frames per
            // second that is about 0.017 a frame, reaching 1 in about a second, and the last step
            // can overshoot 1 slightly.
            color.a += Time.deltaTime / onOffTime;
            splashSprite.color = color;
            splashSprite1.color = color;
            yield return null;
        }
    }

    private IEnumerator LightOff()
    {
        while (splashSprite.color.a > 0)
        {
            Color color = splashSprite.color;
            color.a -= Time.deltaTime / onOffTime;
            splashSprite.color = color;
            splashSprite1.color = color;
            yield return null;
        }
    }

    private IEnumerator Lighting()
    {
        float timer = 0;
        // Ends after lightingTime seconds or on the first check after Click sets skip; a click
        // during a fade does not shorten that fade.
        while (timer < lightingTime && !skip)
        {
            timer += Time.deltaTime;
            yield return null;
        }
    }

#region Events

    public void Click()
    {
        skip = true;
    }

#endregion

#region Delegate

    public delegate void OnCompleteDelegate();

#endregion
}
