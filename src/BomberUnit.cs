/*
 * A bomber enemy unit whose cannon sprite takes its subwave's colour. It overrides the death,
 * zombie, footstep and attack sounds. On explosion it shows a debris effect and, at normal speed
 * only, one of two random explosion effects. Hits show a ground-hit effect.
 */
using UnityEngine;

class BomberUnit : EnemyUnit
{
    public tk2dSprite cannonSprite;
    /// <summary>
    /// The cannon transform is exposed for outside use.
    /// </summary>
    public Transform cannon;

    public override void Init(SubWave subwave, EnemyType _type, BSpline _spline)
    {
        base.Init(subwave, _type, _spline);
        // The cannon is tinted after the base Init, with the same colour as the subwave it belongs
        // to.
        cannonSprite.color = subwave.color;
    }

    protected override void ExplodeSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadMedium);
    }

    protected override void PlayZombieSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieSoundMedium);
    }

    protected override void PlayEngineSound()
    {
        // Footstep clips differ between normal speed (timeScale exactly 1) and any other speed.
        if (GameService.instance.timeManager.timeScale == 1)
        {
            GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps1);
        }
        else
        {
            GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps2);
        }
    }

    public override void PlayAttackSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieBomberAttack);
    }

    protected override void ExplodeEffect()
    {
        GameObject parts = GameService.instance.effectManager.PlayEffect("parts_car");
        if (parts != null)
        {
            parts.transform.position = this.cachedTransform.position + new Vector3(0, 0, -0.5f);
        }
        if (GameService.instance.timeManager.timeScale == 1)
        {
            // Random.Range(0, 2) returns 0 or 1, so the two explosion variants are equally likely.
            string effectName = Random.Range(0, 2) == 0 ? "exploding_technics_1" : "exploding_technics_2";
            GameObject effect = GameService.instance.effectManager.PlayEffect(effectName);
            if (effect != null)
            {
                effect.transform.position = this.cachedTransform.position + new Vector3(0, 0, -0.5f);
            }
        }
    }

    protected override void HitEffect()
    {
        GameObject hitEffect = GameService.instance.effectManager.PlayEffect("hit_ground");
        if (hitEffect != null)
        {
            // The ground-hit effect is offset -9 on z from the unit's position.
            hitEffect.transform.position = this.cachedTransform.position + new Vector3(0, 0, -9);
        }
    }
}
