/*
 * An enemy projectile that flies a fixed distance and then bursts, damaging every tower within its
 * range. Init copies its power, speed and range from a cannon descriptor and nudges the start by a
 * random offset. Update advances it each frame while the game is in Play mode. Once the distance
 * is used up, it applies area damage with a linear falloff, plays a sound picked by the firing
 * unit's type, and destroys itself.
 */
using UnityEngine;

internal class BaseEnemyBullet : BaseBehaviour
{
    public tk2dSprite sprite;
    public float damage;
    public float speed;
    public float distance;
    float fullDistance;
    public float range;
    public BaseTower goal;
    public EnemyUnit unit;
    protected Vector3 correctPos;

    public void Init(BaseTower _goal, EnemyUnit _unit, float dist, EnemyCannonDescriptor descr, float hitFactor)
    {
        goal = _goal;
        unit = _unit;
        distance = dist;
        fullDistance = dist;
        // hitFactor scales the descriptor's base power; for example, power 20 and factor 1.5 give
        // 30 damage at the blast centre.
        damage = descr.bulletPower * hitFactor;
        speed = descr.bulletSpeed;
        range = descr.bulletRange;
        // Each axis gets a random shift within plus or minus half the goal tower's radius; for
        // example, radius 40 gives a shift from -20 to 20. Translate moves in the bullet's local
        // space.
        correctPos = new Vector3(UnityEngine.Random.Range(-_goal.GetSelfRadius / 2, _goal.GetSelfRadius / 2), UnityEngine.Random.Range(-_goal.GetSelfRadius / 2, _goal.GetSelfRadius / 2), 0);
        cachedTransform.Translate(correctPos);
    }

    protected virtual void Update()
    {
        // Outside Play mode the bullet neither moves nor explodes.
        if (GameService.instance.mode != GameModes.Play) return;
        if (distance > 0)
        {
            // The step scales with the game's time scale. If the step would overshoot, it is cut
            // to the distance left. For example, 3 units left and a step of 5 moves 3 and sets
            // distance to exactly 0.
            float newDist = speed * Time.deltaTime * GameService.instance.timeManager.timeScale;
            if (distance < newDist)
            {
                newDist = distance;
                distance = 0;
            }
            // The bullet moves along its own local x axis, so its flight direction comes entirely
            // from its rotation.
            cachedTransform.Translate(newDist, 0, 0);
            distance -= newDist;
        }
        else
        {
            foreach (var tower in GameService.instance.levelManager.towers)
            {
                // The cheap per-axis box test runs first, and the square root only runs for towers
                // inside the box.
                var distR = range + tower.GetSelfRadius;
                var distX = System.Math.Abs(tower.cachedTransform.position.x - cachedTransform.position.x);
                var distY = System.Math.Abs(tower.cachedTransform.position.y - cachedTransform.position.y);
                if (distX < distR && distY < distR)
                {
                    float dist = (float)System.Math.Sqrt(distX * distX + distY * distY);
                    if (dist < distR)
                    {
                        // Damage falls off linearly with distance from the blast centre. For
                        // example, with distR 50 and dist 20 the factor is 0.6; at the edge it
                        // reaches 0.
                        var damageFactor = 1f - dist / distR;
                        tower.GetDamage(damage * damageFactor);
                    }
                }
            }
            PlaySound();
            Destroy(this.gameObject);
        }
    }

    protected void PlaySound()
    {
        // Enemy types that are not listed here burst without a sound.
        switch (unit.descriptor.type)
        {
            case EnemyType.footman:
                GameService.instance.soundManager.PlaySound("fire_unit_grenade");
                break;

            case EnemyType.bomber:
            case EnemyType.lazy:
            case EnemyType.car:
                GameService.instance.soundManager.PlaySound("fire_unit_tank_shoot");
                break;

            case EnemyType.zeppelin:
            case EnemyType.battleship:
                GameService.instance.soundManager.PlaySound("fire_unit_missile");
                break;
        }
    }
}
