/*
 * Plays the mission-completed effect and fades the flag sprite and its text in at 2 alpha per
 * second. It holds them for 3 seconds, fades them out and then destroys the object. Any mouse-down
 * sets skip. The fade loops check it each frame, and if it is set they fire TimeToSaveTowers and
 * destroy the flag at once. A run that ends normally doesn't fire that event.
 */
using System;
using System.Collections.Generic;
using System.Collections;

internal class FinishLevelFlag : BaseBehaviour
{
    public tk2dSprite sprite;
    public tk2dTextMesh textMesh;

    private bool skip;

    public string saveHeroesText;

    public void Init()
    {
        GameService.instance.effectManager.PlayEffect("mission_completed", new UnityEngine.Vector3(0, 0, -5));
        StartCoroutine(Show());
        // Unsubscribed in OnDestroy, so the handler goes away on every destruction path.
        MouseDispatcher.instance.onMouseDown += MouseDownHandler;
    }

    void OnDestroy()
    {
        MouseDispatcher.instance.onMouseDown -= MouseDownHandler;
    }

    IEnumerator Show()
    {
        while (sprite.color.a < 1.0f)
        {
            if (skip)
            {
                EarlySkip();
                yield break;
            }
            // Both sprite and text take the sprite's colour, so the text also takes the sprite's
            // RGB. From alpha 0 the fade-in takes about half a second.
            var c = sprite.color; c.a += UnityEngine.Time.deltaTime * 2;
            sprite.color = c;
            textMesh.color = c;
            yield return null;
        }
        // Waits for the nested coroutine, so the fade-out begins only after the hold ends or is
        // cut short.
        yield return StartCoroutine(WaitCoroutine(3));
        while (sprite.color.a > 0.0f)
        {
            if (skip)
            {
                EarlySkip();
                yield break;
            }
            var c = sprite.color; c.a -= UnityEngine.Time.deltaTime * 2;
            sprite.color = c;
            textMesh.color = c;
            yield return null;
        }
        UnityEngine.Object.Destroy(gameObject);
    }

    IEnumerator WaitCoroutine(float time)
    {
        float timer = time;
        while (timer > 0)
        {
            yield return null;
            timer -= UnityEngine.Time.deltaTime;
            // Ending the wait early hands over to the fade-out loop, whose first check sees skip
            // and calls EarlySkip.
            if (skip) break;
        }

    }

    void EarlySkip()
    {
        EventDispatcher.instance.FireEvent(EventTypes.TimeToSaveTowers);
        Skip();
    }

    void Skip()
    {
        // Stops Show and its nested wait so that no loop runs on after the destroy call.
        StopAllCoroutines();
        UnityEngine.Object.Destroy(gameObject);
    }

    void MouseDownHandler(int i, UnityEngine.Vector3 mPos, MouseEventReceiver mouseEventReceiver)
    {
        skip = true;
    }
}
