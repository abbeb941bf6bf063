/*
 * The base each team defends. It places the player or opponent avatar in PvP, reacts when an enemy
 * breaks through, and can show a fire effect. SetTeam registers the bastion with GameService under
 * its team. Breakthrough takes a life from the local player or a health point from the bot, then
 * restarts a red overlay blink. Assigning the fire property moves the effect by the sprite's
 * bounds offset.
 */
using System.Collections;
using UnityEngine;

class Bastion : BaseBehaviour
{
    public tk2dSprite sprite;
    public tk2dSprite overlay;
    public Teams team = Teams.Team1;
    public BastionBonusButton bastionBonusButton;
    public GameObject playerBlock;
    public GameObject player;
    public tk2dSprite playerBorder;

    /// <summary>
    /// Holds the fire effect object. PutBastionOnFire checks it so that only one fire effect is
    /// ever created.
    /// </summary>
    private GameObject _fire;

    public GameObject fire
    {
        get { return _fire;  }
        set
        {
            _fire = value;
            // The fire is shifted by the sprite's untrimmed bounds centre only when that centre
            // has positive x and negative y. In every other case the fire stays where it was
            // placed.
            var rect = sprite.GetUntrimmedBounds();
            if (rect.center.x > 0 && rect.center.y < 0)
            {
                _fire.transform.Translate(rect.center);
            }
        }
    }
    /// <summary>
    /// In PvP this sprite replaces both the bastion sprite and its overlay.
    /// </summary>
    public static string zombieBastionSprite = "Spells_partSpells_partZombie_city_last_03";

    void Start()
    {
        if (bastionBonusButton != null)
        {
            bastionBonusButton.Init();
        }

        if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            sprite.SetSprite(zombieBastionSprite);
            overlay.SetSprite(zombieBastionSprite);
        }
    }

    public void SetTeam(Teams _team)
    {
        team = _team;
        // The bastion registers itself under its team, so SetTeam is where it becomes visible to
        // GameService.
        GameService.instance.bastions.Add(team, this);

        if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            playerBlock.SetActive(true);
            if (team == Teams.Team1)
            {
                // The local player's avatar is used if it is already loaded. Otherwise a default
                // avatar is loaded by coroutine.
                if (NetworkManager.Instance.PlayerAvatar != null)
                {
                    SpriteUtils.SetTexture(player, NetworkManager.Instance.PlayerAvatar, 0.3f);
                }
                else
                {
                    StartCoroutine(SpriteUtils.LoadAvatar("default_avatar", player, 0.3f));
                }

                playerBorder.SetSprite("window_Squad_v2_part_14");
            }
            else
            {
                // The two bot kinds load their avatars by id with different scales (0.2 and 0.1).
                // A human opponent's avatar is set only if it has already been downloaded;
                // otherwise the player image is left unchanged.
                if (NetworkManager.Instance.Opponent.friend.id.Equals("bot"))
                {
                    StartCoroutine(SpriteUtils.LoadAvatar(NetworkManager.Instance.Opponent.friend.id, player, 0.2f, NetworkManager.Instance.Opponent.friend));
                }
                else if (NetworkManager.Instance.Opponent.friend.id.Equals("custom_bot"))
                {
                    StartCoroutine(SpriteUtils.LoadAvatar(NetworkManager.Instance.Opponent.friend.id, player, 0.1f, NetworkManager.Instance.Opponent.friend));
                }
                else if (NetworkManager.Instance.OpponentAvatar != null)
                {
                    SpriteUtils.SetTexture(player, NetworkManager.Instance.OpponentAvatar, 0.3f);
                }
                playerBorder.SetSprite("window_Squad_v2_part_19");
            }
        }
        else
        {
            playerBlock.SetActive(false);
        }
    }

    public void Breakthrough()
    {
        GameService.instance.soundManager.PlaySound(SoundNames.LostLife);
        // A breakthrough on the local team's bastion costs a life, which is reported to the
        // network layer. On the other bastion it lowers the bot's health, but only in bot games.
        if (team == NetworkManager.Team)
        {
            ProfileService.instance.currentLevelData.lives--;
            NetworkManager.Instance.OnBastionBreakthrough(ProfileService.instance.currentLevelData.lives);
        } else if (NetworkManager.BotGame)
        {
            NetworkManager.Instance.Bot.Health--;
        }

        // Stopping the coroutines cancels any blink in progress, so each breakthrough restarts the
        // blink from a fully transparent red.
        StopAllCoroutines();
        overlay.color = new Color(1, 0, 0, 0);
        StartCoroutine(Blink());
    }

    public void PutBastionOnFire()
    {
        if (fire == null)
        {
            // This local variable hides the property. The assignment below goes through the
            // setter, which applies the bounds offset.
            var fire = GameService.instance.effectManager.PlayEffect("box_in_fire_1");
            if (fire != null) {
                fire.transform.position = cachedTransform.position + new Vector3(0, 0, -5f);
                this.fire = fire;
            }
        }
    }

    /// <summary>
    /// Alpha changes by 2 per scaled second: it rises 0→1, falls to 0.4, rises to 1, then falls to
    /// 0. That takes about 1.6 seconds at time scale 1. While the time scale is 0, the blink holds
    /// still.
    /// </summary>
    IEnumerator Blink()
    {
        while (overlay.color.a < 1)
        {
            overlay.color += new Color(0, 0, 0, Time.deltaTime * GameService.instance.timeManager.timeScale * 2);
            yield return null;
        }
        while (overlay.color.a > 0.4f)
        {
            overlay.color -= new Color(0, 0, 0, Time.deltaTime * GameService.instance.timeManager.timeScale * 2);
            yield return null;
        }
        while (overlay.color.a < 1)
        {
            overlay.color += new Color(0, 0, 0, Time.deltaTime * GameService.instance.timeManager.timeScale * 2);
            yield return null;
        }
        while (overlay.color.a > 0)
        {
            overlay.color -= new Color(0, 0, 0, Time.deltaTime * GameService.instance.timeManager.timeScale * 2);
            yield return null;
        }
    }
}
