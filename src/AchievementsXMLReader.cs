/*
 * Builds the achievement descriptor list from the AchievementTypes enum and a bundled XML
 * resource. Read first walks the enum values and maps each one through a switch to a localization
 * key prefix. It derives the title and description keys by appending "t" and "d" to that prefix.
 * It then loads the XML text from Resources, collects every Achievement element and copies each
 * element's google_service_id attribute onto the descriptor at the same position. The pairing is
 * by index only, so the Achievement elements in the XML must come in the same order as the enum
 * values are enumerated.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Парсинг XML с данными достижений.
/// </summary>
class AchievementsXMLReader
{
    /// <summary>
    /// Чтение списка достижений.
    /// </summary>
    public static List<AchievementDescriptor> Read()
    {
        // Filled in enum order; its indexes are later matched one to one with the XML elements.
        var achievements = new List<AchievementDescriptor>();
        // Enum.GetValues returns the values sorted by their underlying numeric value, not by
        // declaration position, so that numeric order is the order the XML must follow.
        var achievementValues = System.Enum.GetValues(typeof(AchievementTypes));
        foreach(AchievementTypes achiev in achievementValues)
        {
            var descriptor = new AchievementDescriptor();
            // Stays empty for any enum value that has no case below, which gives that value the
            // bare keys "t" and "d".
            string prefix = string.Empty;
            switch (achiev)
            {
                // Each case only picks a prefix and no case reads the XML, so a new enum value
                // needs a new case here and a matching Achievement element at the same position in
                // the XML.
                case AchievementTypes.UpgradeBattleTower:
                    prefix = "a_ubt_";
                    break;
                case AchievementTypes.RepairTower:
                    prefix = "a_rt_1_";
                    break;
                case AchievementTypes.Repair3Towers:
                    prefix = "a_rt_3_";
                    break;
                case AchievementTypes.Repair10Towers:
                    prefix = "a_rt_10_";
                    break;
                // The prefix "a_ts_" is also the start of the tournament silver prefixes such as
                // "a_ts_3_", but the derived keys stay distinct: "a_ts_t" versus "a_ts_3_t".
                case AchievementTypes.TrySlots:
                    prefix = "a_ts_";
                    break;
                case AchievementTypes.AllTowersUpgrade:
                    prefix = "a_atu_";
                    break;
                case AchievementTypes.MaxAcidUpgrade:
                    prefix = "a_mau_";
                    break;
                case AchievementTypes.MaxFireUpgrade:
                    prefix = "a_mfu_";
                    break;
                case AchievementTypes.MaxTeslaUpgrade:
                    prefix = "a_mtu_";
                    break;
                case AchievementTypes.MaxRocketUpgrade:
                    prefix = "a_mru_";
                    break;
                case AchievementTypes.UseBonus:
                    prefix = "a_ub_";
                    break;
                // The counted series put the count after "a_u_" and before a letter group, e.g.
                // Use5Freezings gives "a_u_5_f_" and the title key "a_u_5_f_t".
                case AchievementTypes.Use1Freezing:
                    prefix = "a_u_1_f_";
                    break;
                case AchievementTypes.Use5Freezings:
                    prefix = "a_u_5_f_";
                    break;
                case AchievementTypes.Use10Freezings:
                    prefix = "a_u_10_f_";
                    break;
                case AchievementTypes.Use100Freezings:
                    prefix = "a_u_100_f_";
                    break;
                case AchievementTypes.UpgradeFreezing:
                    prefix = "a_uf_1_";
                    break;
                case AchievementTypes.FullFreezingUpgrade:
                    prefix = "a_fuf_";
                    break;
                case AchievementTypes.Use1Autorepair:
                    prefix = "a_u_1_a_";
                    break;
                case AchievementTypes.Use5Autorepairs:
                    prefix = "a_u_5_a_";
                    break;
                case AchievementTypes.Use10Autorepairs:
                    prefix = "a_u_10_a_";
                    break;
                case AchievementTypes.Use100Autorepairs:
                    prefix = "a_u_100_a_";
                    break;
                case AchievementTypes.UpgradeAutorepair:
                    prefix = "a_ua_1_";
                    break;
                case AchievementTypes.FullAutorepairUpgrade:
                    prefix = "a_fua_";
                    break;
                case AchievementTypes.Use1Firestorm:
                    prefix = "a_u_1_fs_";
                    break;
                case AchievementTypes.Use5Firestorms:
                    prefix = "a_u_5_fs_";
                    break;
                case AchievementTypes.Use10Firestorms:
                    prefix = "a_u_10_fs_";
                    break;
                case AchievementTypes.Use100Firestorms:
                    prefix = "a_u_100_fs_";
                    break;
                case AchievementTypes.UpgradeFirestorm:
                    prefix = "a_ufs_1_";
                    break;
                case AchievementTypes.FullFirestormUpgrade:
                    prefix = "a_fufs_";
                    break;
                case AchievementTypes.Use1Epidemic:
                    prefix = "a_u_1_e_";
                    break;
                case AchievementTypes.Use5Epidemics:
                    prefix = "a_u_5_e_";
                    break;
                case AchievementTypes.Use10Epidemics:
                    prefix = "a_u_10_e_";
                    break;
                case AchievementTypes.Use100Epidemics:
                    prefix = "a_u_100_e_";
                    break;
                case AchievementTypes.UpgradeEpidemic:
                    prefix = "a_ue_1_";
                    break;
                case AchievementTypes.FullEpidemicUpgrade:
                    prefix = "a_fue_";
                    break;
                // "a_uc_" is also the start of the 5 and 20 commander prefixes, yet each value
                // still yields its own key, e.g. "a_uc_t" and "a_uc_5_t".
                case AchievementTypes.UpgradeCommander:
                    prefix = "a_uc_";
                    break;
                case AchievementTypes.Upgrade5Commanders:
                    prefix = "a_uc_5_";
                    break;
                case AchievementTypes.Upgrade20Commanders:
                    prefix = "a_uc_20_";
                    break;
                case AchievementTypes.UpgradeBastion:
                    prefix = "a_ubast_";
                    break;
                case AchievementTypes.FullBastionUpgrade:
                    prefix = "a_fub_";
                    break;
                case AchievementTypes.Kill50Zombies:
                    prefix = "a_k_50_";
                    break;
                case AchievementTypes.Kill150Zombies:
                    prefix = "a_k_150_";
                    break;
                case AchievementTypes.Kill500Zombies:
                    prefix = "a_k_500_";
                    break;
                case AchievementTypes.Kill1000Zombies:
                    // From one thousand upward the count in the prefix is written with a "k"
                    // suffix, e.g. Kill1000Zombies gives "a_k_1k_".
                    prefix = "a_k_1k_";
                    break;
                case AchievementTypes.Kill5000Zombies:
                    prefix = "a_k_5k_";
                    break;
                case AchievementTypes.Kill10000Zombies:
                    prefix = "a_k_10k_";
                    break;
                case AchievementTypes.Kill20000Zombies:
                    prefix = "a_k_20k_";
                    break;
                case AchievementTypes.Kill100000Zombies:
                    prefix = "a_k_100k_";
                    break;
                // Level-series prefixes put the count first, e.g. Complete10Levels gives
                // "a_10_l_"; the silver and gold series change only the letter group, as in
                // "a_10_sl_" and "a_10_gl_".
                case AchievementTypes.Complete10Levels:
                    prefix = "a_10_l_";
                    break;
                case AchievementTypes.Complete20Levels:
                    prefix = "a_20_l_";
                    break;
                case AchievementTypes.Complete50Levels:
                    prefix = "a_50_l_";
                    break;
                case AchievementTypes.Silver10Levels:
                    prefix = "a_10_sl_";
                    break;
                case AchievementTypes.Silver20Levels:
                    prefix = "a_20_sl_";
                    break;
                case AchievementTypes.Silver50Levels:
                    prefix = "a_50_sl_";
                    break;
                case AchievementTypes.Gold10Levels:
                    prefix = "a_10_gl_";
                    break;
                case AchievementTypes.Gold20Levels:
                    prefix = "a_20_gl_";
                    break;
                case AchievementTypes.Gold50Levels:
                    prefix = "a_50_gl_";
                    break;
                case AchievementTypes.Infinite10Waves:
                    prefix = "a_i_10_w_";
                    break;
                case AchievementTypes.Infinite50Waves:
                    prefix = "a_i_50_w_";
                    break;
                case AchievementTypes.Infinite100Waves:
                    prefix = "a_i_100_w_";
                    break;
                // The plain Tournament prefix "a_t_" differs from the tiered ones, which add a
                // letter group and a number, e.g. "a_tb_3_".
                case AchievementTypes.Tournament:
                    prefix = "a_t_";
                    break;
                case AchievementTypes.TournamentBronze3:
                    prefix = "a_tb_3_";
                    break;
                case AchievementTypes.TournamentBronze2:
                    prefix = "a_tb_2_";
                    break;
                case AchievementTypes.TournamentBronze1:
                    prefix = "a_tb_1_";
                    break;
                case AchievementTypes.TournamentSilver3:
                    prefix = "a_ts_3_";
                    break;
                case AchievementTypes.TournamentSilver2:
                    prefix = "a_ts_2_";
                    break;
                case AchievementTypes.TournamentSilver1:
                    prefix = "a_ts_1_";
                    break;
                case AchievementTypes.TournamentGold3:
                    prefix = "a_tg_3_";
                    break;
                case AchievementTypes.TournamentGold2:
                    prefix = "a_tg_2_";
                    break;
                case AchievementTypes.TournamentGold1:
                    prefix = "a_tg_1_";
                    break;
                // The coop series put "a_c_" and the count before the "_l_" ending, so
                // Complete5Coop gives "a_c_5_l_" and cannot collide with "a_10_l_".
                case AchievementTypes.Complete5Coop:
                    prefix = "a_c_5_l_";
                    break;
                case AchievementTypes.Complete10Coop:
                    prefix = "a_c_10_l_";
                    break;
                case AchievementTypes.Complete30Coop:
                    prefix = "a_c_30_l_";
                    break;
                case AchievementTypes.Pvp:
                    prefix = "a_p_";
                    break;
                case AchievementTypes.Complete5Pvp:
                    prefix = "a_p_5_";
                    break;
                case AchievementTypes.Complete15Pvp:
                    prefix = "a_p_15_";
                    break;
                case AchievementTypes.Complete50Pvp:
                    prefix = "a_p_50_";
                    break;
                case AchievementTypes.Complete100Pvp:
                    prefix = "a_p_100_";
                    break;
            }
            descriptor.type = achiev;
            // Worked example: RepairTower gives the prefix "a_rt_1_", so its title key is
            // "a_rt_1_t" and its description key is "a_rt_1_d".
            descriptor.title = prefix + "t";
            descriptor.description = prefix + "d";
            // One descriptor is added for each value GetValues returns, so the list length equals
            // the number of those values.
            achievements.Add(descriptor);
        }
        //Получаем id для GoogleServices
        TextAsset achievementsAsset = (TextAsset)Resources.Load("XML/zombie_achievements");
        // Resources.Load returns null when the resource is absent, and reading .text here would
        // then throw a NullReferenceException.
        StringReader reader = new StringReader(achievementsAsset.text);
        string data = reader.ReadToEnd();

        var xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(data);
        // GetElementsByTagName searches the whole document in document order, so nesting depth
        // does not matter; only the sequence of Achievement elements does.
        XmlNodeList achievementsNodes = xmlDocument.GetElementsByTagName("Achievement");
        // The loop runs over the XML elements, not the descriptors: a surplus element makes
        // achievements[i] throw ArgumentOutOfRangeException, and a shortfall leaves the trailing
        // descriptors without an ID.
        for (int i = 0; i < achievementsNodes.Count; i++)
        {
            // An element without a google_service_id attribute makes the indexer return null, and
            // .Value then throws.
            achievements[i].googleServiceID = achievementsNodes[i].Attributes["google_service_id"].Value;
        }
        return achievements;
    }
}
