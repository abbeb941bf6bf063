/*
 * Drives a lives HUD with a heart and stars for the local player or, when isOpponent is set, for
 * the opponent. After a short delay, the init coroutine subscribes to the matching lives event and
 * runs the handler once. It then gives every star the sprite for the level's difficulty and hides
 * the stars on infinite-wave levels. Each handler call turns the lives ratio into the bar value,
 * the glow's alpha and height, the counter and the lit stars.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;


class ScreenHeart : BaseBehaviour{
    public Transform heartBlickTransform;
    public tk2dSprite heartBlickSprite;
    public tk2dUIProgressBar heartProgressBar;
    public CounterLabel countLabel;
    public GameObject starsBlock;
    public tk2dSprite[] levelStars;
    public bool isOpponent;

    public void Start() {
        StartCoroutine(InitCoroutine());
    }

    IEnumerator InitCoroutine() {
        // Until this 0.03-second wait ends, nothing is subscribed and the HUD is not refreshed.
        yield return new WaitForSeconds(0.03f);

        if (isOpponent) {
            EventDispatcher.instance.Subscribe(EventTypes.OponentLivesCountChanged, LivesCountChangedHandler);
        } else {
            EventDispatcher.instance.Subscribe(EventTypes.LivesCountChanged, LivesCountChangedHandler);
        }
        LivesCountChangedHandler();

        string spriteName = string.Empty;
        switch (ProfileService.instance.currentLevelData.complexityType) {
            case ComplexityLevelTypes.Easy:
                spriteName = "HUD_part45";
                break;
            case ComplexityLevelTypes.Middle:
                spriteName = "HUD_part50";
                break;
            case ComplexityLevelTypes.Hard:
                spriteName = "HUD_part52";
                break;
        }
        foreach (tk2dSprite sprite in levelStars) {
            sprite.SetSprite(spriteName);
        }

        if (ProfileService.instance.currentLevelData.infinityWave) {
            starsBlock.SetActive(false);
        }
    }

    void LivesCountChangedHandler() {
        int lives = isOpponent ? NetworkManager.Instance.OpponentLives : ProfileService.instance.currentLevelData.lives;
        float levelLives = ProfileService.instance.currentLevelData.curLevelSlotBonuses.livesWithBonuses;

        // In a co-op level, the descriptor's startLives replaces the bonus-adjusted level lives as
        // the full-health reference.
        var lvlDescrCoop = GameService.instance.levelManager.networkLevelDescriptor as NetworkCoopLevelDescriptor;
        if (lvlDescrCoop != null) {
            levelLives = lvlDescrCoop.startLives;
        }
        
        // The int divided by a float gives a fractional ratio, e.g. 3 lives of 5 is 0.6.
        float liveKoeff = lives / levelLives;
        
        heartProgressBar.Value = liveKoeff;

        // менять прозрачность подсветки сердечка
        if (liveKoeff > 0.8f) {
            Color colorOfLightSprite = heartBlickSprite.color;
            // Between 0.8 and 0.9 the glow fades linearly: a ratio of 0.85 gives alpha 0.5. At 0.9
            // and above, it is clamped to 0.
            colorOfLightSprite.a = (0.9f - liveKoeff) * 10;
            if (colorOfLightSprite.a < 0f) {
                colorOfLightSprite.a = 0f;
            }
            heartBlickSprite.color = colorOfLightSprite;
        } else if (heartBlickSprite.color.a < 1f) {
            Color colorOfLightSprite = heartBlickSprite.color;
            colorOfLightSprite.a = 1f;
            heartBlickSprite.color = colorOfLightSprite;
        }
        // The glow rises 75 units per full ratio and is capped at 75 when the ratio exceeds 1.
        heartBlickTransform.localPosition = new Vector3(0, Mathf.Min(liveKoeff * 75f, 75f), 0);
        countLabel.Count(lives);

        // Lit stars form a prefix from index 0, so each loop stops at the first star already in
        // the target state. At ratio 1 or above all stars are lit. From 0.5 up, index 2 is dimmed.
        // Below 0.5, only index 0 stays lit.
        if (liveKoeff >= 1f) {
            for (int i = levelStars.Length - 1; i >= 0; i--) {
                if (levelStars[i].color.a < 1) {
                    levelStars[i].color = new Color(1f, 1f, 1f, 1f);
                } else {
                    break;
                }
            }
        } else if (liveKoeff >= 0.5f) {
            if (levelStars[2].color.a == 1) {
                levelStars[2].color = new Color(1f, 1f, 1f, 0.3f);
            }
            
            for (int i = levelStars.Length - 2; i >= 0; i--) {
                if (levelStars[i].color.a < 1) {
                    levelStars[i].color = new Color(1f, 1f, 1f, 1f);
                } else {
                    break;
                }
            }
        } else {
            if (levelStars[0].color.a < 1) {
                levelStars[0].color = new Color(1f, 1f, 1f, 1f);
            }
            for (int i = 1; i <= levelStars.Length - 1; i++) {
                if (levelStars[i].color.a == 1) {
                    levelStars[i].color = new Color(1f, 1f, 1f, 0.3f);
                } else {
                    break;
                }
            }
        }
    }
}
