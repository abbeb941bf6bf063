/*
 * Manages the hero tower buttons shown at the end of a level. Start pairs each button with the
 * profile's saved hero tower at the same index. ShowAll reveals the buttons, the live towers and
 * the finish button. Finish saves the towers the buttons now hold back to the profile. It may then
 * show a new-bonus window, and it opens the victory window only after that window has closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class HeroesPanel : BaseBehaviour {
    public List<HeroTowerScreenButton> buttons;
    public Table buttonsTable;
    public GameObject finishButton;

    public static float heroPriceCoef = 0.7f;

    void Start() {
        for (int i = 0; i < buttons.Count; i++ )
        {
            // Button i is paired with saved hero tower i, so the profile's hero tower list needs
            // at least as many entries as there are buttons.
            buttons[i].Init(ProfileService.instance.commonData.heroTowers[i], i);
        }
        buttonsTable.Reposition();

        finishButton.SetActive(false);

    }

    public void UpdatePanel()
    {
        buttonsTable.Reposition();
        finishButton.SetActive(false);
    }

    public void ShowAll()
    {
        foreach (HeroTowerScreenButton htsb in buttons)
        {
            htsb.gameObject.SetActive(true);
            // The buttons are activated before the table is repositioned below, so the layout
            // includes every one of them.
            htsb.ForceShow();
        }
        buttonsTable.Reposition();

        foreach (BaseTower bt in GameService.instance.levelManager.towers)
        {
            if (bt.state == TowerStates.Live)
                bt.ShowAfterFinish();
        }

        finishButton.SetActive(true);        
    }

    public void Finish()
    {
        StartCoroutine(FinishCoroutine());
    }

    IEnumerator FinishCoroutine()
    {
        bool find = false;
        // find becomes true as soon as at least one button holds a tower definition; the save and
        // the windows below run only once yes is true.
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i].towerDefinition != null)
            {
                find = true;
                break;
            }
        }

        bool yes = false;
        if (!find)
        {
        }
        else
        {
            yes = true;
        }


        while (!yes)
        {
            yield return null;
        }

        finishButton.SetActive(false);
        GameService.instance.screenUIController.heroesMovablePanel.Hide();

        for (int i = 0; i < buttons.Count; i++)
        {
            // Each button's tower is written back by index, including null for a button that holds
            // no tower definition.
            ProfileService.instance.commonData.heroTowers[i] = buttons[i].towerDefinition;
        }

        WindowPanelController newPossWindow = null;
        //try to find new bonus
        foreach (BonusTypes bt in System.Enum.GetValues(typeof(BonusTypes)))
        {
            BonusDescriptor bd = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(bt);
            // Only the first bonus type whose minimum level equals the completed level count is
            // considered. The loop breaks there even when that bonus is already bought, and then
            // no window opens. NewPossibilitiesWindow.Init marks the bonus bought, so the same
            // window does not open again on a later finish at that level count.
            if (bd.minLevels == ProfileService.instance.commonData.completedLevels)
            {
                if (!ProfileService.instance.purchasesData.GetBonusItem(bt).bought)
                {
                    newPossWindow = WindowManager.instance.OpenWindow(WindowTypes.NewPossibilities);
                    (newPossWindow.mainWindowScript as NewPossibilitiesWindow).Init(bd);
                }
                break;
            }
        }

        // The victory window waits here until the new-bonus window, if one was opened, is closed.
        while (newPossWindow != null && newPossWindow.IsOpened)
            yield return null;

        WindowPanelController wpc1 = WindowManager.instance.OpenWindow(WindowTypes.VictoryWindow);
        (wpc1.mainWindowScript as VictoryWindow).Init();
    }
}
