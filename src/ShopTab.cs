/// <summary>
/// Manages one shop tab: a content object plus lists of sprites and text meshes whose alpha fades
/// together when the tab is shown or hidden. Clicks on the tab and its elements go to the
/// ShopTabsController, which decides which tab shows. Show and Hide stop any running fade before
/// starting a new one by coroutine name, so the two never run together. Close, FastShow and
/// FastHide set the final state at once. The alpha field keeps the fade level between these calls
/// and is where the next fade resumes.
/// </summary>
internal class ShopTab : BaseBehaviour
{
    public ShopTabsController controller;

    public ShopTabController tabController;

    public ShopBuyElement icon;

    public UnityEngine.GameObject content;

    /// <summary>
    /// These objects are faded. Null or destroyed entries are skipped by Unity's overloaded null
    /// check.
    /// </summary>
    public System.Collections.Generic.List<tk2dBaseSprite> sprites = new System.Collections.Generic.List<tk2dBaseSprite>();

    public System.Collections.Generic.List<tk2dTextMesh> textMeshes = new System.Collections.Generic.List<tk2dTextMesh>();

    public System.Collections.Generic.List<ShopBuyElement> elements = new System.Collections.Generic.List<ShopBuyElement>();

    /// <summary>
    /// Shared fade level from 0 to 1. Both fades continue from its current value, so a hide cut
    /// short by a show fades back up from the middle.
    /// </summary>
    private float alpha = 1f;

    public void Click()
    {
        this.controller.TabClicked(this);
    }

    public void Show()
    {
        // StartCoroutine with a string finds the method only by its exact name, so renaming
        // ShowProcess requires changing this string.
        base.StopAllCoroutines();
        base.StartCoroutine("ShowProcess");
        if (this.tabController != null)
        {
            this.tabController.OnShow();
        }
        // CustomShow runs after the fade has started and the tab controller was told.
        this.CustomShow();
    }

    /// <summary>
    /// Наследуемое поведение при відкритии. Оверайд попазкі
    /// </summary>
    public virtual void CustomShow()
    {
    }

    public void Hide()
    {
        base.StopAllCoroutines();
        base.StartCoroutine("HideProcess");
        if (this.tabController != null)
        {
            this.tabController.OnHide();
        }
    }

    /// <summary>
    /// Instant hide, used at start-up for every tab after the first. It stops fades, deactivates
    /// the content and zeroes alpha without telling the tab controller.
    /// </summary>
    public void Close()
    {
        base.StopAllCoroutines();
        this.content.SetActive(false);
        foreach (tk2dBaseSprite sprite in this.sprites)
        {
            if (!(sprite == null))
            {
                sprite.color = new UnityEngine.Color
                {
                    r = sprite.color.r,
                    g = sprite.color.g,
                    b = sprite.color.b,
                    a = 0f
                };
            }
        }
        foreach (tk2dTextMesh textMesh in this.textMeshes)
        {
            if (!(textMesh == null))
            {
                textMesh.color = new UnityEngine.Color
                {
                    r = textMesh.color.r,
                    g = textMesh.color.g,
                    b = textMesh.color.b,
                    a = 0f
                };
                // A tk2dTextMesh needs Commit for a color change to take effect; the sprites above
                // do not.
                textMesh.Commit();
            }
        }
        this.alpha = 0f;
    }

    public virtual void BonusElementClicked(BankBonusElement clickedElement)
    {
        this.controller.BonusElementClicked(clickedElement);
    }

    public void UpgradeElementClicked(ShopUpgradeElement clickedElement)
    {
        this.controller.UpgradeElementClicked(clickedElement);
    }

    private System.Collections.IEnumerator ShowProcess()
    {
        // step is alpha per second. With showHideTime 0.5 it is 2, so at 60 frames per second each
        // frame adds about 0.033 and the fade takes about 30 frames.
        float step = 1f / this.controller.showHideTime;
        // Each step takes its own frame's delta, so the fade lasts showHideTime.
        float deltaTime = UnityEngine.Time.deltaTime;
        // Content is activated before the first step, so the fade is visible from alpha's current
        // value.
        this.content.SetActive(true);
        while (this.alpha < 1f)
        {
            deltaTime = UnityEngine.Time.deltaTime;
            this.alpha += step * deltaTime;
            foreach (tk2dBaseSprite sprite in this.sprites)
            {
                if (!(sprite == null))
                {
                    sprite.color = new UnityEngine.Color
                    {
                        r = sprite.color.r,
                        g = sprite.color.g,
                        b = sprite.color.b,
                        a = this.alpha
                    };
                }
            }
            foreach (tk2dTextMesh textMesh in this.textMeshes)
            {
                if (!(textMesh == null))
                {
                    textMesh.color = new UnityEngine.Color
                    {
                        r = textMesh.color.r,
                        g = textMesh.color.g,
                        b = textMesh.color.b,
                        a = this.alpha
                    };
                    textMesh.Commit();
                }
            }
            yield return null;
        }
        yield break;
    }

    private System.Collections.IEnumerator HideProcess()
    {
        float step = 1f / this.controller.showHideTime;
        float deltaTime = UnityEngine.Time.deltaTime;
        // Each object's own alpha is lowered, not set to the shared alpha, so objects keep their
        // differences. The loop ends on the shared alpha.
        while (this.alpha > 0f)
        {
            deltaTime = UnityEngine.Time.deltaTime;
            foreach (tk2dBaseSprite sprite in this.sprites)
            {
                if (!(sprite == null))
                {
                    sprite.color = new UnityEngine.Color
                    {
                        r = sprite.color.r,
                        g = sprite.color.g,
                        b = sprite.color.b,
                        a = sprite.color.a - step * deltaTime
                    };
                }
            }
            foreach (tk2dTextMesh textMesh in this.textMeshes)
            {
                if (!(textMesh == null))
                {
                    textMesh.color = new UnityEngine.Color
                    {
                        r = textMesh.color.r,
                        g = textMesh.color.g,
                        b = textMesh.color.b,
                        a = textMesh.color.a - step * deltaTime
                    };
                    textMesh.Commit();
                }
            }
            this.alpha -= step * deltaTime;
            yield return null;
        }
        // Content is deactivated only once the shared alpha has reached 0 or below.
        this.content.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Instant show with no fade and without calling OnShow or CustomShow.
    /// ShopTabsController.ShowUpgrade uses it.
    /// </summary>
    public void FastShow()
    {
        this.content.SetActive(true);
        this.alpha = 1f;
        foreach (tk2dBaseSprite sprite in this.sprites)
        {
            if (!(sprite == null))
            {
                sprite.color = new UnityEngine.Color
                {
                    r = sprite.color.r,
                    g = sprite.color.g,
                    b = sprite.color.b,
                    a = 1f
                };
            }
        }
        foreach (tk2dTextMesh textMesh in this.textMeshes)
        {
            if (!(textMesh == null))
            {
                textMesh.color = new UnityEngine.Color
                {
                    r = textMesh.color.r,
                    g = textMesh.color.g,
                    b = textMesh.color.b,
                    a = 1f
                };
                textMesh.Commit();
            }
        }
    }

    /// <summary>
    /// Instant counterpart of Hide; like FastShow, it skips the tab controller callback.
    /// </summary>
    public void FastHide()
    {
        this.content.SetActive(false);
        this.alpha = 0f;
        foreach (tk2dBaseSprite sprite in this.sprites)
        {
            if (!(sprite == null))
            {
                sprite.color = new UnityEngine.Color
                {
                    r = sprite.color.r,
                    g = sprite.color.g,
                    b = sprite.color.b,
                    a = 0f
                };
            }
        }
        foreach (tk2dTextMesh textMesh in this.textMeshes)
        {
            if (!(textMesh == null))
            {
                textMesh.color = new UnityEngine.Color
                {
                    r = textMesh.color.r,
                    g = textMesh.color.g,
                    b = textMesh.color.b,
                    a = 0f
                };
                textMesh.Commit();
            }
        }
    }
}
