/*
 * Defines an enemy unit that also implements ITroopCarrier. It keeps a fixed table of offsets and
 * sprite names and otherwise only replaces the base unit's sound and effect hooks. The footstep
 * and explosion hooks check whether the time manager's scale is exactly 1; when it is not, they
 * pick a different footstep sound or skip the extra explosion effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class DoubleUnit: EnemyUnit, ITroopCarrier
{
	public string deadSpriteName;

  /// <summary>
  /// Each key is an angle in degrees, a dot, then slot 0 or 1, so the five angles 0, 45, 90, 135
  /// and 180 each have two entries. Both slots of one angle share a sprite name and differ only in
  /// offset; for example, "90.1" sits 30 units along x from "90.0".
  /// </summary>
  Dictionary<string, OutequipPair> _positions = new Dictionary<string, OutequipPair> {
    { "0.0", new OutequipPair(new Vector2(0f, 0f), "zombie_outequip.000.walk.zo_01") },
    { "0.1", new OutequipPair(new Vector2(0f, 17f), "zombie_outequip.000.walk.zo_01") },
    { "45.0", new OutequipPair(new Vector2(0f, 0f), "zombie_outequip.045.walk.zo_01") },
    { "45.1", new OutequipPair(new Vector2(20f, 14f), "zombie_outequip.045.walk.zo_01") },
    { "90.0", new OutequipPair(new Vector2(0f, 0f), "zombie_outequip.090.walk.zo_01") },
    { "90.1", new OutequipPair(new Vector2(30f, 0f), "zombie_outequip.090.walk.zo_01") },
    { "135.0", new OutequipPair(new Vector2(0f, 0f), "zombie_outequip.135.walk.zo_01") },
    { "135.1", new OutequipPair(new Vector2(24f, -14f), "zombie_outequip.135.walk.zo_01") },
    { "180.0", new OutequipPair(new Vector2(0f, -6f), "zombie_outequip.180.walk.zo_01") },
    { "180.1", new OutequipPair(new Vector2(0f, -14f), "zombie_outequip.180.walk.zo_01") },
  };
  /// <summary>
  /// Returns the same dictionary instance, so changes made through this property alter this unit's
  /// table.
  /// </summary>
  public Dictionary<string, OutequipPair> positions { get { return _positions; } }

  public override void Init(SubWave subwave, EnemyType _type, BSpline _spline)
  {	  
      base.Init(subwave,_type,_spline);
  }

	protected override void Death() {
    // Hides the health bar before the base death logic runs.
    healthBar.gameObject.SetActive(false);
    base.Death();
	}

  protected override void ExplodeSound() {
    GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadMedium2);
  }

  protected override void PlayZombieSound() {
      GameService.instance.soundManager.PlaySound(SoundNames.ZombieSoundMedium2);
  }

  protected override void PlayEngineSound() {
    // The comparison is exact, so any scale other than 1, faster or slower, plays the second
    // footstep sound.
    if (GameService.instance.timeManager.timeScale == 1)
      GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps1); 
    else
      GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps2);
  }

  public override void PlayAttackSound()
  {
    GameService.instance.soundManager.PlaySound(SoundNames.ZombieDoubleAttack);
  }

	protected override void ExplodeEffect() {
    var effect = GameService.instance.effectManager.PlayEffect("parts_truck");
    if(effect != null) {
      effect.transform.position = cachedTransform.position + new Vector3(0f, 0f, -.5f);
    }
    if (GameService.instance.timeManager.timeScale == 1) {
      // With int bounds Random.Range excludes the upper bound, so this yields 0 or 1 and each
      // explosion name is picked about half the time. This effect only plays at normal time scale,
      // while the parts effect above always plays.
      var effectName = UnityEngine.Random.Range(0, 2) == 0 ? "exploding_technics_1" : "exploding_technics_2";
      effect = GameService.instance.effectManager.PlayEffect(effectName);
      if(effect != null) {
        effect.transform.position = cachedTransform.position + new Vector3(0f, 0f, -.5f);
      }  
    }
  }

  protected override void HitEffect() {
    var hitEffect = GameService.instance.effectManager.PlayEffect("hit_ground");
    if(hitEffect != null) {
      // The hit effect sits 9 units toward negative z, much further than the -0.5 used for the
      // explosion effects.
      hitEffect.transform.position = cachedTransform.position + new Vector3(0f, 0f, -9f);
    }
  } 
	
}
