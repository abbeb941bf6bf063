/*
 * Flying enemy that keeps the base setup and movement but holds its shadow a fixed 50 units below
 * itself and supplies its own death, engine and attack sounds. The zombie sound override is empty,
 * so this unit plays none. On death it shows a debris effect and, at normal speed only, one of two
 * explosion effects.
 */
using UnityEngine;

class RiderUnit : EnemyUnit
{
    // Constructors
    public RiderUnit()
    {
    }

	// Methods  
    public override void Init(SubWave subwave, EnemyType _type, BSpline _spline)
    {
        base.Init(subwave, _type, _spline);
    }

    protected override void Move()
    {
        base.Move();

        // Runs after base.Move so the shadow follows the position computed this frame.
        shadow.position = cachedTransform.position - new Vector3(0f, 50f, 0f);
    }

    protected override void ExplodeSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadRider);
    }

    protected override void PlayZombieSound()
    {
    }

    protected override void PlayEngineSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieSoundRider);
    }

    public override void PlayAttackSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieRiderAttack);
    }

    protected override void ExplodeEffect()
    {
        GameObject effect;

        effect = GameService.instance.effectManager.PlayEffect("parts_fighter");
        if (effect != null)
        {
            effect.transform.position = cachedTransform.position + new Vector3(0f, 0f, -0.5f);
        }

		// The extra explosion appears only when the time scale is exactly 1; at any other speed
		// only the debris effect is shown.
		if (GameService.instance.timeManager.timeScale == 1f)
		{
	        // Integer Random.Range excludes its upper bound, so each of the two explosion names
	        // has an even chance.
	        string effectName = Random.Range(0, 2) == 0 ? "exploding_technics_1" : "exploding_technics_2";
	        effect = GameService.instance.effectManager.PlayEffect(effectName);
	        if (effect != null)
	        {
	            effect.transform.position = cachedTransform.position + new Vector3(0f, 0f, -0.5f);
	        }
		}
    }

    protected override void HitEffect()
    {
        GameObject hitEffect = GameService.instance.effectManager.PlayEffect("hit_air");
        if (hitEffect != null)
        {
            // Offset by -0.5 in z from the unit's own position, as the other effects here are.
            hitEffect.transform.position = cachedTransform.position + new Vector3(0f, 0f, -0.5f);
        }
    }
}
