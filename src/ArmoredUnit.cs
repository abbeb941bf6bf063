/*
 * An armored enemy unit that changes how the base enemy unit dies and which sounds and effects it
 * plays. On death it hides its health bar before running the base death logic. It plays heavier
 * death, footstep and attack sounds. Its explosion shows a vehicle-parts effect, plus one of two
 * explosion effects at normal game speed.
 */
using UnityEngine;

class ArmoredUnit : EnemyUnit
{
    public string deadSpriteName;

    public override void Init(SubWave subwave, EnemyType _type, BSpline _spline)
    {
        base.Init(subwave, _type, _spline);
    }

    protected override void Death()
    {
        // The health bar is hidden first so it is not left showing while the base death runs.
        healthBar.gameObject.SetActive(false);
        base.Death();
    }

    protected override void ExplodeSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadBig);
    }

    protected override void PlayZombieSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieSoundBig);
    }

    protected override void PlayEngineSound()
    {
        // At normal speed (timeScale exactly 1) one footstep clip plays; any other time scale,
        // faster or slower, plays a different clip.
        if (GameService.instance.timeManager.timeScale == 1)
        {
            GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps3);
        }
        else
        {
            GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps2);
        }
    }

    public override void PlayAttackSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieArmoredAttack);
    }

    protected override  void ExplodeEffect()
    {
        GameObject parts = GameService.instance.effectManager.PlayEffect("parts_troopcarrier");
        if (parts != null)
        {
            // The debris is placed 0.5 below the unit on z, so it sits slightly apart from the
            // unit's sprite in depth.
            parts.transform.position = this.cachedTransform.position + new Vector3(0, 0, -0.5f);
        }
        // Explosion variants play only at normal speed. Random.Range(0, 2) on ints returns 0 or 1,
        // so each variant has an even chance.
        if (GameService.instance.timeManager.timeScale == 1)
        {
            string effectName = Random.Range(0, 2) == 0 ? "exploding_technics_1" : "exploding_technics_2";
            GameObject effect = GameService.instance.effectManager.PlayEffect(effectName);
            if (effect != null)
            {
                effect.transform.position = this.cachedTransform.position + new Vector3(0, 0, -0.5f);
            }
        }
    }

    protected override  void HitEffect()
    {
        GameObject hitEffect = GameService.instance.effectManager.PlayEffect("hit_ground");
        if (hitEffect != null)
        {
            // Ground hits use a z offset of -9, much larger than the -0.5 used for the explosion
            // effects.
            hitEffect.transform.position = this.cachedTransform.position + new Vector3(0, 0, -9);
        }
    }
}
