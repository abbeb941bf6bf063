/*
 * Shows a bastion bonus button only when the enabled castle level is 2 to 4, and sets the recovery
 * time and freeze coefficient from that level. A click starts the infinite protective barrage
 * bonus, fills the progress bar and disables the collider. A coroutine then drains the bar while
 * the game is in Play mode and re-enables the collider when the timer runs out. When the castle
 * level changes, Init runs again, so a level-4 upgrade during a recovery rescales the time that is
 * left.
 */
using System;
using System.Collections.Generic;
using System.Collections;

internal class BastionBonusButton : BaseBehaviour
{
    public tk2dUIProgressBar progressBar;
    public float recoveryTimeL2 = 300;
    public float recoveryTimeL4 = 120;
    public float freezeCoef = 1;
    public float freezeRadius = 280f;
    private float recoveryTime;
    /// <summary>
    /// Set by RecoverCoroutine and read by Init, so Init can tell whether a recovery is in
    /// progress.
    /// </summary>
    private float recoveryTimer;
    /// <summary>
    /// Set by Init so that the running coroutine converts its timer on its next frame.
    /// </summary>
    private bool needUpdate;

    public void Init()
    {
        EventDispatcher.instance.Subscribe(EventTypes.EnabledCastleLevelChanged, EnabledCastleLevelChangedHandler);
        switch (ProfileService.instance.purchasesData.enabledCastleLevel)
        {
            case LevelTypes.Level_1:
                cachedGameObject.SetActive(false);
                break;
            case LevelTypes.Level_2:
                cachedGameObject.SetActive(true);
                recoveryTime = recoveryTimeL2;
                break;
            case LevelTypes.Level_3:
                cachedGameObject.SetActive(true);
                recoveryTime = recoveryTimeL2;
                freezeCoef = 0.5f;
                break;
            case LevelTypes.Level_4:
                cachedGameObject.SetActive(true);
                recoveryTime = recoveryTimeL4;
                // Set only while a recovery is running, because a timer of zero or less has
                // nothing to rescale.
                needUpdate = recoveryTimer > 0;
                freezeCoef = 0.5f;
                break;
        }
    }

    public void Click()
    {
        progressBar.Value = 1;
        // With the collider off, the button can't be clicked again until RecoverCoroutine
        // finishes.
        cachedCollider.enabled = false;
        StartCoroutine(RecoverCoroutine());
        
        GameService.instance.bonusController.StartInfinityProtectiveBarrageBonus();
    }

    IEnumerator RecoverCoroutine()
    {
        recoveryTimer = recoveryTime;
        while (recoveryTimer > 0)
        {
            if (needUpdate)
            {
                needUpdate = false;
                // Scales what remains by L4/L2, e.g. 270 s left of 300 becomes 108 s of 120.
                recoveryTimer = recoveryTimer / recoveryTimeL2 * recoveryTimeL4;
            }

            // Outside Play mode the timer is not reduced, so pausing also pauses recovery.
            if (GameService.instance.mode == GameModes.Play)
            {
                recoveryTimer -= UnityEngine.Time.deltaTime;
                // The bar shows the fraction left, e.g. 150 s left of 300 gives 0.5. After a
                // level-4 rescale the ratio stays the same because Init has already switched
                // recoveryTime.
                progressBar.Value = recoveryTimer / recoveryTime;
            }
            yield return null;

        }
        cachedCollider.enabled = true;
    }
    
    void EnabledCastleLevelChangedHandler()
    {
        Init();
    }
}
