/*
 * Drives one reel of a slot machine that has to stop on a chosen reward type. Init records the
 * type, works out where the reel must stop for it, hides the description label and fills in
 * localized text. Spin then starts a coroutine that runs the reel at constant speed, waits for a
 * planned point, slows down, snaps exactly onto the target, shows the label and reports to
 * slotMachine. Init has to come before Spin, because the coroutine reads selectedPos. All motion
 * is vertical translation of poolTransform, with each pool item counted as 150 units of reel and
 * the reel wrapping every pool.Count × 150 units.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class SlotMachineSlot : BaseBehaviour
{
    #region Unity properties

    /// <summary>
    /// Told through CompleteThis once this reel has stopped.
    /// </summary>
    public SlotMachine slotMachine;
    public List<SlotMachineItem> pool;
    public GameObject oneObject;
    public Transform poolTransform;
    public tk2dTextMesh descriptionLabel;

    #endregion
    #region Private fields

    private SlotMachineItemTypes selectedType;
    /// <summary>
    /// Local y that poolTransform has to reach for the selected item to show.
    /// </summary>
    private float selectedPos;
    /// <summary>
    /// Init sets it to false, and only a finished spin sets it to true.
    /// </summary>
    public bool complete;
    /// <summary>
    /// Deceleration in units per second squared, used both to plan where slowing starts and to slow
    /// the reel down.
    /// </summary>
    private float slowingAcceleration = 500;

    #endregion
    #region Init

    /// <summary>
    /// Uses pool.First, which throws InvalidOperationException when no pool item has the selected
    /// type. The target is the negated local y of that item, offset by 16.
    /// </summary>
    public void Init(SlotMachineItemTypes _selectedType)
    {
        selectedType = _selectedType;

        //нахождение позиции выбранного бонуса в барабане
        selectedPos = -pool.First(a => a.type == selectedType).cachedTransform.localPosition.y + 16;
        // The label stays hidden until the spin finishes.
        descriptionLabel.gameObject.SetActive(false);

        SetDescription();
        complete = false;
    }

    /// <summary>
    /// Maps each reward type to a localization key. The three money types share one format string,
    /// with the amount placed at {0}. A type that has no case here leaves the label's previous
    /// text.
    /// </summary>
    private void SetDescription()
    {
        switch (selectedType)
        {
            case SlotMachineItemTypes.AutoRepair_1:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_ar_1");
                break;
            case SlotMachineItemTypes.AutoRepair_3:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_ar_3");
                break;
            case SlotMachineItemTypes.AutoRepair_5:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_ar_5");
                break;
            case SlotMachineItemTypes.BadBulletsRadius_10:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_bbr");
                break;
            case SlotMachineItemTypes.BadPoisonRadius_10:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_bpr");
                break;
            case SlotMachineItemTypes.BadShootSpeed_10:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_bss_10");
                break;
            case SlotMachineItemTypes.BadShootSpeed_5:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_bss_5");
                break;
            case SlotMachineItemTypes.Epidemic_1:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_ep_1");
                break;
            case SlotMachineItemTypes.Epidemic_3:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_ep_3");
                break;
            case SlotMachineItemTypes.Epidemic_5:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_ep_5");
                break;
            case SlotMachineItemTypes.FewLives_20:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fl_20");
                break;
            case SlotMachineItemTypes.FewLives_40:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fl_50");
                break;
            case SlotMachineItemTypes.FireStorm_1:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fs_1");
                break;
            case SlotMachineItemTypes.FireStorm_3:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fs_3");
                break;
            case SlotMachineItemTypes.FireStorm_5:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fs_5");
                break;
            case SlotMachineItemTypes.FreeSpins_1:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fsp_1");
                break;
            case SlotMachineItemTypes.FreeSpins_2:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fsp_2");
                break;
            case SlotMachineItemTypes.FreeSpins_3:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fsp_3");
                break;
            case SlotMachineItemTypes.Freezy_1:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fr_1");
                break;
            case SlotMachineItemTypes.Freezy_3:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fr_3");
                break;
            case SlotMachineItemTypes.Freezy_5:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_fr_5");
                break;
            case SlotMachineItemTypes.Less3Min_100:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_l3m");
                break;
            case SlotMachineItemTypes.MaxPoisonTowers:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_mpt");
                break;
            case SlotMachineItemTypes.MaxTowers:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_mt");
                break;
            case SlotMachineItemTypes.Money_10:
                descriptionLabel.text = string.Format(LanguageDispatcher.instance.GetString("sm_m"), "10");
                break;
            case SlotMachineItemTypes.Money_100:
                descriptionLabel.text = string.Format(LanguageDispatcher.instance.GetString("sm_m"), "100");
                break;
            case SlotMachineItemTypes.Money_300:
                descriptionLabel.text = string.Format(LanguageDispatcher.instance.GetString("sm_m"), "300");
                break;
            case SlotMachineItemTypes.MoreDamage_5:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_md");
                break;
            case SlotMachineItemTypes.OnlyPoison:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_op");
                break;
            case SlotMachineItemTypes.TowerCost_5:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_tc");
                break;
            case SlotMachineItemTypes.TowersMaxLevel_2:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_tml_2");
                break;
            case SlotMachineItemTypes.TowersMaxLevel_3:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_tml_3");
                break;
            case SlotMachineItemTypes.WinBonus_50:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_wb");
                break;
            case SlotMachineItemTypes.WithAllLives_100:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_wal");
                break;
            case SlotMachineItemTypes.WithoutBonuses:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_nb");
                break;
            case SlotMachineItemTypes.WithoutBullets:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_nbu");
                break;
            case SlotMachineItemTypes.WithoutHeroes_100:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_wh");
                break;
            case SlotMachineItemTypes.ZombieShootSpeed_10:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_zss");
                break;
            case SlotMachineItemTypes.ZombieSlow_5:
                descriptionLabel.text = LanguageDispatcher.instance.GetString("sm_zs");
                break;
        }
    }

    #endregion
    #region Spin

    /// <summary>
    /// Returns at once while the spin runs over later frames; the end is signalled through complete
    /// and slotMachine.CompleteThis.
    /// </summary>
    public void Spin(float startSpeed, float time)
    {
        StartCoroutine(SpinCoroutine(startSpeed, time));
    }

    private IEnumerator SpinCoroutine(float startSpeed, float time)
    {
        float counter;
        float delta;
        float v;
        float t;
        float speed = startSpeed;
        // t is the time needed to stop from startSpeed at slowingAcceleration, and s is the
        // distance covered in that time, v²/(2a). Example: startSpeed 1000 gives t = 2 s and s =
        // 2000 − 1000 = 1000 units.
        t = speed / slowingAcceleration;
        float s = startSpeed * t - slowingAcceleration * t * t / 2;
        // The point where slowing must begin: selectedPos plus s, reduced modulo the reel length
        // and moved one length down. After s more units of downward travel with wrapping, the reel
        // then ends congruent to selectedPos. Example: 4 items (length 600), selectedPos 166 and s
        // 1000 give 1166 % 600 = 566, and 566 − 600 = −34.
        float startSlowing = ((int)(selectedPos + s) % (pool.Count * 150)) - pool.Count * 150;

        // Moves the value up one reel length when it falls below the lowest position that wrapping
        // keeps the reel at. Example: with 4 items, a remainder of 100 gives −500, which is below
        // −450, so it becomes 100.
        if (startSlowing < -(pool.Count - 1) * 150)
        {
            startSlowing += pool.Count * 150;
        }

        // The body ends with break, so it runs at most once. With a startSpeed of 1 or less it is
        // skipped, complete stays false and CompleteThis is never called.
        while (speed > 1)
        {
            //прокрутка барабана с постоянной ускоренной скоростью
            counter = time;
            // Phase one runs at constant speed for time seconds, counted down by frame deltas.
            while (counter > 0)
            {
                poolTransform.Translate(0, -speed * Time.deltaTime, 0);
                // Wrapping: once the reel passes below the lowest item, it jumps up one full reel
                // length so it keeps looping.
                if (poolTransform.localPosition.y < -(pool.Count - 1) * 150)
                {
                    poolTransform.Translate(0, pool.Count * 150, 0);
                }
                counter -= Time.deltaTime;
                yield return null;
            }
            //прокручиваем барабан до того момента, когда нам нужно будет начать замедляться
            counter = 0;
            // Phase two keeps the same speed until the position is within 20 units of
            // startSlowing. If a single frame's step, speed × deltaTime, is over 40 units, the
            // window can be stepped over, and the reel goes round again.
            while (poolTransform.localPosition.y < startSlowing - 20 || poolTransform.localPosition.y > startSlowing + 20)
            {
                poolTransform.Translate(0, -speed * Time.deltaTime, 0); if (poolTransform.localPosition.y < -(pool.Count - 1) * 150)
                {
                    poolTransform.Translate(0, pool.Count * 150, 0);
                }
                yield return null;
            }
            //замедляемся
            while (speed > 5)
            {
                // Phase three lowers speed linearly from startSpeed and stops once it is 5 or
                // less, after about (startSpeed − 5)/500 s. counter was reset to 0 before phase
                // two so it can time this phase.
                counter += Time.deltaTime;
                speed = startSpeed - slowingAcceleration * counter;
                poolTransform.Translate(0, -speed * Time.deltaTime, 0);
                if (poolTransform.localPosition.y < -(pool.Count - 1) * 150)
                {
                    poolTransform.Translate(0, pool.Count * 150, 0);
                }
                yield return null;
            }
            //фиксация в позиции
            delta = selectedPos - poolTransform.localPosition.y;
            // Phase four covers the remaining gap at constant velocity over 0.2 s. Example: a
            // 30-unit gap moves at 150 units per second.
            t = 0.2f;
            v = delta / t;
            counter = t;
            while (counter > 0)
            {
                counter -= Time.deltaTime;
                poolTransform.Translate(0, v * Time.deltaTime, 0);
                yield return null;
            }
            // Frame times rarely add up to exactly 0.2 s, so a final translate sets y exactly to
            // selectedPos.
            poolTransform.Translate(0, selectedPos - poolTransform.localPosition.y, 0);
            descriptionLabel.gameObject.SetActive(true);
            complete = true;
            // The machine is told only after the label is shown and complete is set.
            slotMachine.CompleteThis(this);
            break;
        }
    }

    #endregion
}
