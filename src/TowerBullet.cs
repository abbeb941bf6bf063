/*
 * Moves a pooled projectile in a straight line to a point near its target enemy, then resolves the
 * hit against the attackers list. Init must run first: it derives damage from the tower's upgrade
 * descriptor and bonuses, fixes a jittered aim point, turns the object to face it and starts
 * ProcessCoroutine. The coroutine advances the bullet only in Play mode and, once the remaining
 * distance reaches zero, calls the static Hit and returns the object to the shared pool or to its
 * cannon. A second Hit overload applies the same rules to a VirtualBullet, which has no scene
 * object.
 */
using UnityEngine;
using System;
using System.Collections;

public class TowerBullet : BaseBehaviour
{
	// Public members
    public TowerCannon parent;
    public float damage;
    public float speed;
    /// <summary>
    /// Distance still to travel; ProcessCoroutine counts it down, and reaching zero ends the
    /// flight.
    /// </summary>
    public float distance;
    private float fullDistance;
    /// <summary>
    /// Splash radius, added to each enemy's own radius when Hit tests enemies other than the goal.
    /// </summary>
    public float range;
    public BaseTower tower;
    public EnemyUnit goal;
    /// <summary>
    /// Random offset of up to half the goal's radius on x and y, applied to the aim point.
    /// </summary>
    public Vector3 correctPos;
    /// <summary>
    /// Decides both whether hits set enemies on fire and which storage the bullet goes back to.
    /// </summary>
    public bool fireBullet;
    /// <summary>
    /// Aim point fixed at Init; the bullet flies there even if the goal moves, and splash is
    /// centred on it.
    /// </summary>
    private Vector3 targetPos;
    /// <summary>
    /// Effect played at the goal on a direct hit; an empty string skips it.
    /// </summary>
    public string explName;
    public string explSound;
    public EffectController effectController;
	public bool free = true;

	// Methods
    public void Init(BaseTower _tower, EnemyUnit _goal, UpgradeDescriptor descr)
    {
        goal = _goal;
        tower = _tower;

        ProfileService profileService = ProfileService.instance;

        // Upgrade koef, commander bonus (zero without a commander) and skill bonus are summed,
        // then raised 5% by the level slot bonus. Example: 1.0 + 0.1 + 0.05 = 1.15, times 1.05
        // gives 1.2075, so a bulletPower of 40 deals about 48.3.
        float additKoef = (tower.additParameters[AdditUpgradeParameters.Attack].koef + (tower.commander != null ? tower.commander.damageBonus : 0f) + tower.GetCommanderSkills().damageBonus) * (profileService.currentLevelData.curLevelSlotBonuses.moreDamage ? 1.05f : 1f);
        damage = descr.bulletPower * additKoef;
        speed = descr.bulletSpeed;
        range = descr.bulletRange;

        // Each axis is drawn from minus to plus half the goal radius; a radius of 20 gives an
        // offset within 10 on each axis.
        correctPos = new Vector3(
            UnityEngine.Random.Range(0 - _goal.GetSelfRadius / 2, _goal.GetSelfRadius / 2),
            UnityEngine.Random.Range(0 - _goal.GetSelfRadius / 2, _goal.GetSelfRadius / 2),
            0f);
        // The aim point is lifted 20 units on y above the goal's position before the jitter is
        // added.
        targetPos = goal.cachedTransform.position + new Vector3(0, 20, 0) + correctPos;

        // Calculate distance, fullDistance, rotation
        Vector3 startPos = cachedTransform.position;
        // Planar path length only; z is left out because the bullet moves in x and y.
        distance = (float)Math.Sqrt(Math.Pow(targetPos.x - startPos.x, 2.0) + Math.Pow(targetPos.y - startPos.y, 2.0));
        fullDistance = distance;
        // Atan returns only -90 to 90 degrees, so a target to the left gets 180 added. Example: dx
        // -10, dy 10 gives -45, corrected to 135.
        float angle = (float)(Math.Atan((targetPos.y - startPos.y) / (targetPos.x - startPos.x)) * 180.0 / Math.PI);
        if (targetPos.x < startPos.x)
            angle += 180;
        // The z rotation points the bullet's local x axis at the target, which the Translate in
        // ProcessCoroutine relies on.
        Quaternion orient = cachedTransform.rotation;
        orient.eulerAngles = new Vector3(0f, 0f, angle);
        cachedTransform.rotation = orient;
        
        // Start coroutine
        StartCoroutine(ProcessCoroutine());
    }

    private IEnumerator ProcessCoroutine()
    {
        while (distance > 0f)
        {
			// Outside Play mode the loop only yields, so the bullet holds its place and keeps its
			// remaining distance.
			if (GameService.instance.mode == GameModes.Play)
			{
				// Step length follows the game time scale: speed 300, a 0.02 s frame and scale 1
				// give a 6-unit step.
				float delta = speed * UnityEngine.Time.deltaTime * GameService.instance.timeManager.timeScale;
            	// The final step is clamped to what remains, so the bullet stops on the aim point
            	// instead of overshooting it.
            	if (distance < delta)
            	{
                	delta = distance;
                	distance = 0f;
            	}

            	// Translate works in local space by default, so this moves along the heading set
            	// in Init.
            	cachedTransform.Translate(delta, 0f, 0f);

            	distance -= delta;
			}

            yield return null;
        }

        // Hit
        Hit(this);

        // Return to a storage: a flame comes from the shared pool, a shell from its cannon
        if (fireBullet)
            GameService.instance.oftenTemporaryObjectsManager.ReturnObject(TemporaryObjectTypes.TowerBullet, cachedGameObject);
        else
            parent.ReturnBullet(this);
    }
    
    /// <summary>
    /// Deals full damage and status effects to the goal and falloff splash damage to other
    /// attackers near the stored aim point; the amount GetDamage reports back is added to the
    /// tower's experience.
    /// </summary>
    public static void Hit(TowerBullet bullet)
    {
        Vector3 hitPos = bullet.targetPos;
        // Walks the attackers from last to first, so removals at or after the current index would
        // not skip entries; units in Lost state are skipped.
        for (int i = GameService.instance.levelManager.waveManager.attackers.Count - 1; i >= 0; i--)
        {
            EnemyUnit enemyUnit = GameService.instance.levelManager.waveManager.attackers[i];
            if (enemyUnit.state == EnemyUnitState.Lost)
			{
				continue;
			}
			
			// The goal is matched by reference, so it gets the direct hit even if it has moved
			// away from targetPos.
			if (enemyUnit == bullet.goal)
            {
                float hitKoef = bullet.tower.descriptor.GetHitCoefficient(enemyUnit.descriptor.type);
                
                // The dealing team is recorded before the damage is applied.
                enemyUnit.lastDamageTeam = bullet.tower.thisPlace.team;
                float real = enemyUnit.GetDamage(bullet.damage * hitKoef);

                // Update the tower's experience
                bullet.tower.experience += real;

                // Fire
                if (bullet.fireBullet)
                {
                    // A fire effect is created only if the enemy has none, so repeated fire hits
                    // keep a single effect, parented so it moves with the enemy.
                    if (enemyUnit.fire == null)
                    {
                        enemyUnit.fire = GameService.instance.effectManager.PlayEffect("enemy_in_fire");
                        enemyUnit.fire.transform.parent = enemyUnit.cachedTransform;
                        enemyUnit.fire.transform.position = enemyUnit.cachedTransform.position + new Vector3(0, 0, -0.5f);
                    }
                }

                // Slow
                if (bullet.tower.descriptor.GetSlowFlag(enemyUnit.descriptor.type) > 0)
                {
                    // A probability of exactly 1 skips the roll; otherwise the slow lands when the
                    // roll is below it, for example in about 30% of hits at 0.3.
                    if (bullet.tower.descriptor.slow_probability == 1f)
                    {
                        enemyUnit.Slow(bullet.tower, bullet.tower.descriptor.slow, bullet.tower.descriptor.slowTime);
                    }
                    else
                    {
                        // One shared generator rolls each hit on its own (a new clock-seeded
                        // System.Random per hit would roll alike within one clock tick).
                        double r = UnityEngine.Random.Range(0f, 1f);
                        if (r < bullet.tower.descriptor.slow_probability)
                        {
                            enemyUnit.Slow(bullet.tower, bullet.tower.descriptor.slow, bullet.tower.descriptor.slowTime);
                        }
                    }
                }

                // Defense
                if (bullet.tower.descriptor.defense != 0f)
                {
                    // Any nonzero defense value triggers this, with the tower's defense time.
                    enemyUnit.Defense(bullet.tower, bullet.tower.descriptor.defense, bullet.tower.descriptor.defenseTime);
                }

                // Effect
                if (bullet.explName != string.Empty)
                {
                    EffectController effectController = GameService.instance.effectManager.GetEffect(bullet.explName, false);
                    if (effectController != null)
                    {
                        // Placed 20 units above the enemy and -0.5 in z.
                        effectController.cachedTransform.position = enemyUnit.cachedTransform.position + new Vector3(0f, 20f, -0.5f);
                        effectController.PlayAndReturn();
                    }
                }

                // Play sound
                GameService.instance.soundManager.PlaySound(bullet.explSound);
            }
            else
            {
                // An enemy other than the goal is hit when its centre lies closer than splash
                // range plus its own radius.
                float hitRadius = bullet.range + enemyUnit.GetSelfRadius;
                
                float dx = Math.Abs(enemyUnit.cachedTransform.position.x - hitPos.x);
                float dy = Math.Abs(enemyUnit.cachedTransform.position.y - hitPos.y);
                // The per-axis test rejects distant enemies before the square root is taken.
                if (dx < hitRadius && dy < hitRadius)
                {
                    float dist = (float)Math.Sqrt((dx * dx) + (dy * dy));
                    if (dist < hitRadius)
                    {
                        // Damage falls linearly from full at the centre to zero at the edge: range
                        // 30 plus radius 10 gives hitRadius 40, so an enemy 20 away takes k = 0.5.
                        float k = 1f - (dist / hitRadius);
                        float hitKoef = bullet.tower.descriptor.GetHitCoefficient(enemyUnit.descriptor.type);
                        enemyUnit.lastDamageTeam = bullet.tower.thisPlace.team;
                        float real = enemyUnit.GetDamage(bullet.damage * k * hitKoef);
                        // Update the tower's experience
                        bullet.tower.experience += real;
                        // Splash from a fire bullet can ignite these enemies too, but slow,
                        // defense, the effect and the sound go only to the goal.
                        if (bullet.fireBullet)
                        {
                            if (enemyUnit.fire == null)
                            {
                                enemyUnit.fire = GameService.instance.effectManager.PlayEffect("enemy_in_fire");
                                enemyUnit.fire.transform.parent = enemyUnit.cachedTransform;
                                enemyUnit.fire.transform.position = enemyUnit.cachedTransform.position + new Vector3(0, 0, -0.5f);
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Applies the same direct-hit and splash rules to a VirtualBullet, except that no hit sound is
    /// played.
    /// </summary>
    public static void Hit(VirtualBullet bullet)
    {
        Vector3 hitPos = bullet.targetPos;
        for (int i = GameService.instance.levelManager.waveManager.attackers.Count - 1; i >= 0; i--)
        {
            EnemyUnit enemyUnit = GameService.instance.levelManager.waveManager.attackers[i];
			if (enemyUnit.state == EnemyUnitState.Lost)
			{
				continue;
			}
				
            if (enemyUnit == bullet.goal)
            {
                float hitKoef = bullet.tower.descriptor.GetHitCoefficient(enemyUnit.descriptor.type);
                
                enemyUnit.lastDamageTeam = bullet.tower.thisPlace.team;
                float real = enemyUnit.GetDamage(bullet.damage * hitKoef);

                // Update the tower's experience
                bullet.tower.experience += real;

                // Fire
                if (bullet.fireBullet)
                {
                    if (enemyUnit.fire == null)
                    {
                        enemyUnit.fire = GameService.instance.effectManager.PlayEffect("enemy_in_fire");
                        enemyUnit.fire.transform.parent = enemyUnit.cachedTransform;
                        enemyUnit.fire.transform.position = enemyUnit.cachedTransform.position + new Vector3(0, 0, -0.5f);
                    }
                }

                // Slow
                if (bullet.tower.descriptor.GetSlowFlag(enemyUnit.descriptor.type) > 0)
                {
                    if (bullet.tower.descriptor.slow_probability == 1f)
                    {
                        enemyUnit.Slow(bullet.tower, bullet.tower.descriptor.slow, bullet.tower.descriptor.slowTime);
                    }
                    else
                    {
                        double r = UnityEngine.Random.Range(0f, 1f);
                        if (r < bullet.tower.descriptor.slow_probability)
                        {
                            enemyUnit.Slow(bullet.tower, bullet.tower.descriptor.slow, bullet.tower.descriptor.slowTime);
                        }
                    }
                }

                // Defense
                if (bullet.tower.descriptor.defense != 0f)
                {
                    enemyUnit.Defense(bullet.tower, bullet.tower.descriptor.defense, bullet.tower.descriptor.defenseTime);
                }

                // Effect
                if (bullet.explName != string.Empty)
                {
                    EffectController effectController = GameService.instance.effectManager.GetEffect(bullet.explName, false);
                    if (effectController != null)
                    {
                        effectController.cachedTransform.position = enemyUnit.cachedTransform.position + new Vector3(0f, 20f, -0.5f);
                        effectController.PlayAndReturn();
                    }
                }
            }
            else
            {
                // Splash test and linear falloff match the TowerBullet overload, centred on this
                // bullet's own targetPos.
                float hitRadius = bullet.range + enemyUnit.GetSelfRadius;
                
                float dx = Math.Abs(enemyUnit.cachedTransform.position.x - hitPos.x);
                float dy = Math.Abs(enemyUnit.cachedTransform.position.y - hitPos.y);
                if (dx < hitRadius && dy < hitRadius)
                {
                    float dist = (float)Math.Sqrt((dx * dx) + (dy * dy));
                    if (dist < hitRadius)
                    {
                        float k = 1f - (dist / hitRadius);
                        float hitKoef = bullet.tower.descriptor.GetHitCoefficient(enemyUnit.descriptor.type);
                        enemyUnit.lastDamageTeam = bullet.tower.thisPlace.team;
                        float real = enemyUnit.GetDamage(bullet.damage * k * hitKoef);
                        // Update the tower's experience
                        bullet.tower.experience += real;
                        if (bullet.fireBullet)
                        {
                            if (enemyUnit.fire == null)
                            {
                                enemyUnit.fire = GameService.instance.effectManager.PlayEffect("enemy_in_fire");
                                enemyUnit.fire.transform.parent = enemyUnit.cachedTransform;
                                enemyUnit.fire.transform.position = enemyUnit.cachedTransform.position + new Vector3(0, 0, -0.5f);
                            }
                        }
                    }
                }
            }
        }
    }
}
