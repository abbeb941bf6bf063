/*
 * A battleship enemy unit that keeps a shadow trailing below it as it moves. Instead of a zombie
 * sound it plays an engine sound, and it has its own death and attack sounds. Its explosion uses a
 * debris effect plus a random explosion at normal speed. Its hit effect is an air hit placed close
 * to the unit in depth.
 */
using UnityEngine;

class BattleshipUnit : EnemyUnit
{
    public override void Init(SubWave subwave, EnemyType _type, BSpline _spline)
    {
        base.Init(subwave, _type, _spline);
    }

    protected override void Move()
    {
        base.Move();
        // The shadow is moved after the base movement so it stays exactly 50 units below the
        // unit's new position each frame.
        shadow.position = cachedTransform.position - new Vector3(0, 50, 0);
    }

    protected override void ExplodeSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadBattleship);
    }

    protected override void PlayZombieSound()
    {
    }

    protected override void PlayEngineSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieSoundBattleship);
    }

    public override void PlayAttackSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieBattleshipAttack);
    }

    protected override void ExplodeEffect()
    {
        GameObject parts = GameService.instance.effectManager.PlayEffect("parts_bomber");
        if (parts != null)
        {
            parts.transform.position = this.cachedTransform.position + new Vector3(0, 0, -0.5f);
        }
        // The extra explosion plays only at time scale 1, with an even chance between the two
        // variants.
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
        GameObject hitEffect = GameService.instance.effectManager.PlayEffect("hit_air");
        if (hitEffect != null)
        {
            // Air hits use a z offset of -0.5, while the ground units in this document use -9.
            hitEffect.transform.position = this.cachedTransform.position + new Vector3(0, 0, -0.5f);
        }
    }
}
