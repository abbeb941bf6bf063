/*
 * Holds the data of a shot that has no scene object: damage from the tower's descriptor and
 * bonuses, range, speed, effect and sound names, and an aim point jittered around the goal.
 * TowerBullet.Hit(VirtualBullet) reads these fields to apply the hit.
 */
using UnityEngine;
using System;

public class VirtualBullet
{
	// Public members
    public float damage;
    public float range;
    public float speed;
    public BaseTower tower;
    public EnemyUnit goal;
    private Vector3 correctPos;
    public bool fireBullet;
    public Vector3 targetPos;
    public string explName;
    public string explSound;

	// Constructors
    public VirtualBullet(BaseTower _tower, EnemyUnit _goal, UpgradeDescriptor descr, string _explName = "", string _explSound = "")
    {
        goal = _goal;
        tower = _tower;
        explName = _explName;
        explSound = _explSound;

        ProfileService profileService = ProfileService.instance;

        // Same bonus formula as TowerBullet.Init: summed bonuses, times 1.05 when the slot bonus
        // is on.
        float additKoef = (tower.additParameters[AdditUpgradeParameters.Attack].koef + (tower.commander != null ? tower.commander.damageBonus : 0f) + tower.GetCommanderSkills().damageBonus) * (profileService.currentLevelData.curLevelSlotBonuses.moreDamage ? 1.05f : 1f);

        damage = descr.bulletPower * additKoef;
        range = descr.bulletRange;
        speed = descr.bulletSpeed;

        correctPos = new Vector3(
            UnityEngine.Random.Range(0 - _goal.GetSelfRadius / 2, _goal.GetSelfRadius / 2),
            UnityEngine.Random.Range(0 - _goal.GetSelfRadius / 2, _goal.GetSelfRadius / 2),
            0f);
        // Unlike TowerBullet, no 20-unit lift on y is added, so splash is centred around the
        // goal's own position.
        targetPos = goal.cachedTransform.position + correctPos;
    }
}
