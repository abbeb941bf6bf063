using UnityEngine;

/// <summary>
/// Air enemy with its own sounds and a ground shadow; it makes no zombie sound.
/// </summary>
class ZeppelinUnit : EnemyUnit
{
    // Constructors
    public ZeppelinUnit()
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

        // The shadow is kept 50 units below the airship every frame, so it must follow base.Move
        // or it would lag one step behind.
        shadow.position = cachedTransform.position - new Vector3(0f, 50f, 0f);
    }

    protected override void ExplodeSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadZeppel);
    }

    protected override void PlayZombieSound()
    {
    }

    protected override void PlayEngineSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieSoundZeppel);
    }

    public override void PlayAttackSound()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.ZombieZeppAttack);
    }

    protected override void ExplodeEffect()
    {
        GameObject link;

        link = GameService.instance.effectManager.PlayEffect("parts_airship");
        if (link != null)
        {
            // Effects are placed 0.5 nearer the camera on z so they draw over the unit.
            link.transform.position = cachedTransform.position + new Vector3(0f, 0f, -0.5f);
        }

		// The extra explosion only plays at normal speed; at any other time scale only the debris
		// effect is spawned.
		if (GameService.instance.timeManager.timeScale == 1f)
		{
	        // Random.Range with int bounds excludes the upper bound, so this picks either variant
	        // with equal chance.
	        string name = Random.Range(0, 2) == 0 ? "exploding_technics_1" : "exploding_technics_2";
	        link = GameService.instance.effectManager.PlayEffect(name);
	        if (link != null)
	        {
	            link.transform.position = cachedTransform.position + new Vector3(0f, 0f, -0.5f);
	        }
		}
    }

    protected override void HitEffect()
    {
        GameObject link = GameService.instance.effectManager.PlayEffect("hit_air");
        if (link != null)
        {
            link.transform.position = cachedTransform.position + new Vector3(0f, 0f, -0.5f);
        }
    }
}
