/*
 * Infantry variant of EnemyUnit that fills the base class's virtual hooks with small-zombie sounds
 * and soldier hit and destruction effects.
 */
using UnityEngine;

internal class FootmanUnit : EnemyUnit
{
    protected override void ExplodeSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadSmall);
    }

    protected override void ExplodeEffect()
    {
        GameObject distructionEffect = GameService.instance.effectManager.PlayEffect("parts_soldier");
        if (distructionEffect != null)
            distructionEffect.transform.position = cachedTransform.position + new Vector3(0, 0, -0.5f);

        // The explosion is added only at normal game speed, while the debris effect always plays.
        if (GameService.instance.timeManager.timeScale == 1)
        {
            GameObject explosionEffect = GameService.instance.effectManager.PlayEffect("exploding_soldier");
            if (explosionEffect != null)
                explosionEffect.transform.position = cachedTransform.position + new Vector3(0, 0, -0.5f);
        }
    }

    protected override void PlayZombieSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieSoundSmall);
    }

    /// <summary>
    /// The footstep sample depends on whether the game runs at normal speed.
    /// </summary>
    protected override void PlayEngineSound()
    {
        if (GameService.instance.timeManager.timeScale == 1)
            GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps1);
        else
            GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps2);
    }

    public override void PlayAttackSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootmanAttack);
    }

    protected override void HitEffect()
    {
        // The hit effect is placed 9 units lower on z than the unit.
        GameObject hitEffect = GameService.instance.effectManager.PlayEffect("hit_soldier");
        if (hitEffect != null)
            hitEffect.transform.position = cachedTransform.position + new Vector3(0, 0, -9);
    }
}
