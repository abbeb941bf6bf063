/*
 * Holds the string keys callers pass to SoundManager's play methods, each meant to match a name or
 * name_fast attribute in the sound XML. The values are static fields rather than constants, so
 * code can replace a key at runtime. PlaySound returns without playing when a key has no
 * registered entry.
 */
using UnityEngine;

public class SoundNames
{
    /// <summary>
    /// Death keys for the basic zombie kinds; by suffix, Medium2 comes last with 3.
    /// </summary>
    public static string ZombieDeadSmall = "zombie_sound_0";
    public static string ZombieDeadMedium = "zombie_sound_1";
    public static string ZombieDeadBig = "zombie_sound_2";
    public static string ZombieDeadMedium2 = "zombie_sound_3";

    /// <summary>
    /// These four are set to string.Empty rather than a sound name.
    /// </summary>
    public static string ZombieSoundSmall = string.Empty;
    public static string ZombieSoundMedium = string.Empty;
    public static string ZombieSoundBig = string.Empty;
    public static string ZombieSoundMedium2 = string.Empty;

    /// <summary>
    /// Each special zombie type pairs an ambient key with a death key.
    /// </summary>
    public static string ZombieSoundZeppel = "zeppel_sound";
    public static string ZombieDeadZeppel = "zeppel_dead";

    public static string ZombieSoundRider = "rider_sound";
    public static string ZombieDeadRider = "rider_dead";

    public static string ZombieSoundBattleship = "battleship_sound";
    public static string ZombieDeadBattleship = "battleship_dead";

    public static string ZombieSoundCar = "car_sound";
    public static string ZombieDeadCar = "car_dead";

    /// <summary>
    /// Attack keys, one per zombie type.
    /// </summary>
    public static string ZombieFootmanAttack = "footman_attack";
    public static string ZombieDoubleAttack = "double_attack";
    public static string ZombieBomberAttack = "bomber_attack";
    public static string ZombieCarAttack = "car_attack";
    public static string ZombieLazyAttack = "lazy_attack";
    public static string ZombieArmoredAttack = "armored_attack";
    public static string ZombieRiderAttack = "rider_attack";
    public static string ZombieZeppAttack = "zepp_attack";
    public static string ZombieBattleshipAttack = "battleship_attack";

    /// <summary>
    /// Keys for tower events and the four supply abilities; field names and key text can differ, so
    /// SupplyFirestorm maps to tech_tornado.
    /// </summary>
    public static string TowerDead = "tower_dead";
    public static string TowerUpgrade = "tower_upgrade";
    public static string TowerRepair = "tower_repair";

    public static string SupplyRepair = "tech_autorepair";
    public static string SupplyEpidemic = "tech_epidemic";
    public static string SupplyFreezing = "tech_freeze";
    public static string SupplyFirestorm = "tech_tornado";

    /// <summary>
    /// Feedback keys for spending currency, victory and game over.
    /// </summary>
    public static string SpendGold = "gold_money";
    public static string SpendSilver = "silver_money";
    public static string VictoryMedalPlaced = "win_star";
    public static string Victory = "firework";
    public static string GameOver = "game_over";

    public static string ZombieFootSteps1 = "zombie_step_1";
    public static string ZombieFootSteps2 = "zombie_step_2";
    public static string ZombieFootSteps3 = "zombie_step_3";
    /// <summary>
    /// SoundManager.PlayClickSound plays this key.
    /// </summary>
    public static string UIButtonClick = "ui_button_click";
    public static string LostLife = "lost_life";
    public static string AtmospereSound = "atmospere_sound";
    public static string AchievementNotification = "achievement_notification";
    public static string SpendCrystals = "spend_crystals";


}
