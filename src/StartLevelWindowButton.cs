/*
 * Sets up one difficulty button of the level start window from saved level results and reports
 * whether the next button should unlock. Solo buttons show the prize still to be won, stars for
 * the best result, and either an enabled icon or a grey locked state. Co-op buttons show the
 * network level's prize and bet, and they always unlock the next button.
 */
using System.Linq;
using UnityEngine;

    internal class StartLevelWindowButton : BaseBehaviour
    {
        #region Unity properties

        public ComplexityLevelTypes type;
        public bool isCoop;
        //for lightning sprite
        public tk2dSprite sprite;
        //win stars
        public GameObject starsBack;
        public GameObject[] stars;
        //award and buy in labels
        public tk2dTextMesh buyinLabel;
        public tk2dTextMesh awardLabel;

        #endregion
        #region Init
        /// <summary>
        /// complEnable tells whether the previous button unlocked this one. Each First call throws
        /// if levelData holds no result for this type.
        /// </summary>
        public bool Init(LevelData levelData, bool complEnable)
        {
            if (!isCoop)//solo levels
            {
                var prizesCollection = GameService.instance.levelPrizesCollection;

                // Enums compare by underlying value, so any result below Gold shows the difference
                // up to the Gold prize. Example: with Gold 300 and Bronze 100, a bronze finish
                // shows 200.
                if (levelData.results.First(a => a.type == type).result < LevelResult.Gold)//result is worse than gold
                {
                    if (levelData.results.First(a => a.type == type).result == LevelResult.NotPlayed)
                    {
                        awardLabel.text = prizesCollection.GetPrize(type, LevelResult.Gold).ToString();
                    }
                    else if(levelData.results.First(a => a.type == type).result == LevelResult.Bronze)
                    {
                        awardLabel.text = (prizesCollection.GetPrize(type, LevelResult.Gold) - prizesCollection.GetPrize(type, LevelResult.Bronze)).ToString();
                    }
                    else if (levelData.results.First(a => a.type == type).result == LevelResult.Silver)
                    {
                        awardLabel.text = (prizesCollection.GetPrize(type, LevelResult.Gold) - prizesCollection.GetPrize(type, LevelResult.Silver)).ToString();
                    }
                }
                else
                {
                    // After Gold, a tenth of the Gold prize is shown, for example 30 for 300,
                    // until the incentive counter goes over its limit; after that it shows 0.
                    if(levelData.results.First(a => a.type == type).incentiveAwardsCounter > ComplexityResult.incentiveAwardsCount)
                    {
                        awardLabel.text = "0";
                    }
                    else
                    {
                        awardLabel.text = (prizesCollection.GetPrize(type, LevelResult.Gold) / 10).ToString();
                    }
                }

                LevelResult result = levelData.results.First(a => a.type == type).result;
                // stars[i] is lit when (int)result > i, so a result with value 2 lights the first
                // two stars.
                for (int i = 0; i < stars.Length; i++)
                {
                    if ((int)result > i)
                    {
                        stars[i].SetActive(true);
                    }
                    else
                    {
                        stars[i].SetActive(false);
                    }
                }

                if (complEnable)
                {
                    cachedCollider.enabled = true;
                    // Easy has no case here and keeps whatever sprite it already has.
                    switch (type)
                    {
                        case ComplexityLevelTypes.Middle:
                            sprite.SetSprite("medium_icon1x");
                            break;

                        case ComplexityLevelTypes.Hard:
                            sprite.SetSprite("hard_icon1x");
                            break;
                    }

                    starsBack.SetActive(true);
                }
                else
                {
                    sprite.SetSprite("gray_icon");
                    starsBack.SetActive(false);
                    cachedCollider.enabled = false;
                }
                // Only a Gold result unlocks the next difficulty.
                return result == LevelResult.Gold;
            }

            else// coop levels
            {
                NetworkCoopLevelDescriptor levelDescriptor = NetworkManager.Instance.GetCooperationLevelDescriptor(levelData.levelType);
                awardLabel.text = "+" + levelDescriptor.goldPrise;
                buyinLabel.text = "-" + levelDescriptor.bet;
                // Co-op never locks the button that follows it.
                return true;
            }
        }
        #endregion
    }
