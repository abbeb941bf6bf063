/*
 * A car enemy unit whose cannon sprite is tinted with the subwave's colour. It plays no zombie
 * voice; its engine sound stands in for it. It has its own death and attack sounds. It explodes
 * with a debris effect plus, at normal speed, a random explosion, and shows a ground-hit effect
 * when struck.
 */
using UnityEngine;

class CarUnit : EnemyUnit
{
    public tk2dSprite cannonSprite;
    public Transform cannon;

    public override void Init(SubWave subwave, EnemyType _type, BSpline _spline)
    {
        base.Init(subwave, _type, _spline);
        // Tinting happens after base Init, which receives the same subwave.
        cannonSprite.color = subwave.color;
    }

    protected override void ExplodeSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadCar);
    }

    protected override void PlayZombieSound()
    {
    }

    protected override void PlayEngineSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieSoundCar);
    }

    public override void PlayAttackSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieCarAttack);
    }

    protected override void ExplodeEffect()
    {
        GameObject parts = GameService.instance.effectManager.PlayEffect("parts_tank_heavy");
        if (parts != null)
        {
            parts.transform.position = this.cachedTransform.position + new Vector3(0, 0, -0.5f);
        }
        // The second explosion effect is skipped at any time scale other than 1.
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

    protected override void HitEffect()
    {
        GameObject hitEffect = GameService.instance.effectManager.PlayEffect("hit_ground");
        if (hitEffect != null)
        {
            // Ground hits sit at -9 on z relative to the car.
            hitEffect.transform.position = this.cachedTransform.position + new Vector3(0, 0, -9);
        }
    }
}
