/*
 * Heavier EnemyUnit variant with a separately tinted cannon sprite. It uses big-zombie sounds,
 * vehicle destruction effects and ground hit effects.
 */
using UnityEngine;

internal class LazyUnit : EnemyUnit
{
    public tk2dSprite cannonSprite;
    public Transform cannon;

    /// <summary>
    /// Tints the cannon with the subwave color after base Init. The four-argument Init also reaches
    /// this through its virtual call.
    /// </summary>
    public override void Init(SubWave subwave, EnemyType _type, BSpline _spline)
    {
        base.Init(subwave, _type, _spline);
        cannonSprite.color = subwave.color;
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
        // At normal speed it uses its own heavy footstep sample, and otherwise the same fallback
        // as infantry.
        if (GameService.instance.timeManager.timeScale == 1)
            GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps3);
        else
            GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps2);
    }
    public override void PlayAttackSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieLazyAttack);
    }

    protected override void ExplodeEffect()
    {
        // The debris effect always plays; the explosion is added only at normal speed.
        GameObject distructionEffect = GameService.instance.effectManager.PlayEffect("parts_tank_light");
        if (distructionEffect != null)
            distructionEffect.transform.position = cachedTransform.position + new Vector3(0, 0, -0.5f);

        if (GameService.instance.timeManager.timeScale == 1)
        {
            // Random.Range(0, 2) returns 0 or 1, choosing one of two explosion variants with equal
            // odds.
            string effectType = "exploding_technics_" + (UnityEngine.Random.Range(0, 2) == 0 ? "1" : "2");
            GameObject explosionEffect = GameService.instance.effectManager.PlayEffect(effectType);

            if (explosionEffect != null)
                explosionEffect.transform.position = cachedTransform.position + new Vector3(0, 0, -0.5f);
        }
    }

    protected override void HitEffect()
    {
        GameObject hitEffect = GameService.instance.effectManager.PlayEffect("hit_ground");
        if (hitEffect != null)
            hitEffect.transform.position = cachedTransform.position + new Vector3(0, 0, -9);
    }
}
