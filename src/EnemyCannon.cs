/*
 * Drives one enemy unit's ranged attack: a cooldown timer, a choice of attack clip and muzzle
 * point from the direction to a target tower, and a bullet spawned when the clip reaches its Shoot
 * frame. RotateAndAttack stores the goal, hit factor, distance and bullet angle in fields, then
 * subscribes to the parent's sprite animator; Shoot reads those fields later from the animation
 * event handler. When the clip completes, the parent is told the attack is over and the cooldown
 * restarts. TimerTick only reports whether the cooldown has run out and never resets it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyCannon : BaseBehaviour {
  public string bulletPrefabName = "EnemyBullet";
  BaseTower goal = null;

  float distance = 0f;
  float hitFactor = 0f;

  public EnemyUnit parent;

  public List<Vector3> bulletStartPoses;
  public Vector3 bulletStartPos;

  public float attackTimer = 0f;
  public EnemyCannonDescriptor descriptor = null;

  Object bulletPrefab = null;

  float angle = 0f;

  EffectController bulletEC = null;

  public void Init(EnemyCannonDescriptor _descr) {
    bulletPrefab = Resources.Load(bulletPrefabName);
    descriptor = _descr;
    // Starting at zero means the first TimerTick already returns true.
    attackTimer = 0f;
  }

  public bool TimerTick() {
    // Scaling by the time manager makes the cooldown follow game speed; the value keeps falling
    // below zero until ResetTimer runs.
    attackTimer -= Time.deltaTime * GameService.instance.timeManager.timeScale;
    if(attackTimer <= 0f) {
      return true;
    }
    return false;
  }

  public void RotateAndAttack(BaseTower _goal, Vector3 _dist, float _hitFactor) {
    goal = _goal;
    hitFactor = _hitFactor;

    var startPos = cachedTransform.position;
    var endPos = _goal.cachedTransform.position;
    // Atan of the slope gives -90..90; adding 180 for targets on the left and subtracting 90 maps
    // the direction into -180..180, with 0 meaning straight up. Example: a target directly right
    // gives 0, then -90, selecting the mirrored attack.90 clip. A target directly above divides by
    // zero, Atan of infinity is 90, so the result is 0 and attack.180.
    var _angle= (float)(System.Math.Atan((endPos.y - startPos.y) / (endPos.x - startPos.x)) * 180 / System.Math.PI);
    if(startPos.x > endPos.x)
      _angle += 180;
    _angle -= 90;

    // Ranges share their 22.5-degree boundaries and the first matching branch wins.
    // bulletStartPoses must hold at least five entries. If start and target coincide, the angle is
    // NaN, no branch matches, and bulletStartPos keeps its previous value.
    if(_angle >= -22.5f && _angle <= 22.5f) {
      parent.PlayClip("attack.180", false, 0f);
      bulletStartPos = bulletStartPoses[4];
    } else if(_angle >= -67.5f && _angle <= -22.5f) {
      parent.PlayClip("attack.135", true, 0f);
      bulletStartPos = bulletStartPoses[3];
      // A clip on the mirrored side also mirrors its muzzle point.
      bulletStartPos.x *= -1;
    } else if(_angle >= -112.5f && _angle <= -67.5f) {
      parent.PlayClip("attack.90", true, 0f);
      bulletStartPos = bulletStartPoses[2];
      bulletStartPos.x *= -1;
    } else if(_angle >= -157.5f && _angle <= -112.5f) {
      parent.PlayClip("attack.45", true, 0f);
      bulletStartPos = bulletStartPoses[1];
      bulletStartPos.x *= -1;
    } else if(_angle <= -157.5f || _angle >= 157.5f) {
      parent.PlayClip("attack.0", false, 0f);
      bulletStartPos = bulletStartPoses[0];
    } else if(_angle >= 22.5f && _angle <= 67.5f) {
      parent.PlayClip("attack.135", false, 0f);
      bulletStartPos = bulletStartPoses[3];
    } else if(_angle >= 67.5f && _angle <= 112.5f) {
      parent.PlayClip("attack.90", false, 0f);
      bulletStartPos = bulletStartPoses[2];
    } else if(_angle >= 112.5f && _angle <= 157.5f) {
      parent.PlayClip("attack.45", false, 0f);
      bulletStartPos = bulletStartPoses[1];
    }

    // length ignores z, so this is a 2D distance.
    distance = (_dist - bulletStartPos).length();

    // This angle is recomputed from the muzzle point rather than the unit centre, without the -90
    // shift, and Shoot uses it as the bullet's z rotation.
    _angle = (float)(System.Math.Atan((endPos.y - (startPos.y + bulletStartPos.y)) / (endPos.x - (startPos.x + bulletStartPos.x))) * 180 / System.Math.PI);
    if(startPos.x + bulletStartPos.x > endPos.x)
      _angle += 180;

    angle = _angle;

    // Each call adds one subscription to each event; only the handlers themselves remove them,
    // when the Shoot frame fires and when the clip completes.
    parent.spriteAnimator.AnimationEventTriggered += AnimationEventTriggeredHandler;
    parent.spriteAnimator.AnimationCompleted += AnimationCompletedHandler;
  }

  void AnimationEventTriggeredHandler(tk2dSpriteAnimator animat, tk2dSpriteAnimationClip clip, int index) {
    // Unsubscribing before Shoot means the bullet fires once per attack, even if later frames
    // carry the same tag.
    if(parent.spriteAnimator.CurrentClip.frames[index].eventInfo == "Shoot") {
      parent.spriteAnimator.AnimationEventTriggered -= AnimationEventTriggeredHandler;
      Shoot();

    }
  }

  void AnimationCompletedHandler(tk2dSpriteAnimator animat, tk2dSpriteAnimationClip clip) {
    parent.spriteAnimator.AnimationCompleted -= AnimationCompletedHandler;
    // Completion ends the attack on the parent, restarts the cooldown and stops the effect
    // controller of the last spawned bullet, if any.
    parent.CompleteAttack();
    ResetTimer();
    if(bulletEC != null)
      bulletEC.Stop();
  }



  public void ResetTimer() {
    // The cooldown is the reciprocal of attackSpeed; for example, attackSpeed 2 gives 0.5 seconds
    // of scaled time.
    attackTimer = 1f / descriptor.attackSpeed;
  }

  public void Shoot() {
    var startPos = cachedTransform.position + bulletStartPos + new Vector3(0f, 0f, -3f);

    var bullet = Instantiate(Resources.Load(descriptor.bulletName), startPos, Quaternion.identity) as GameObject;
    bullet.transform.rotation = new Quaternion { eulerAngles = new Vector3 { x = 0f, y = 0f, z = angle} };

    var ebullet = bullet.GetComponent<BaseEnemyBullet>();
    // Passes the goal, distance, descriptor and hit factor that the last RotateAndAttack stored.
    ebullet.Init(goal, parent, distance, descriptor, hitFactor);

    bulletEC = bullet.GetComponent<EffectController>();
    bulletEC.Play();

    parent.PlayAttackSound();
  }
}

public static class Vector3Ext {
  public static float length(this Vector3 v3) {
    // Uses only x and y, so (3, 4, 10) gives 5.
    return Mathf.Sqrt(v3.x * v3.x + v3.y * v3.y);
  }
}
