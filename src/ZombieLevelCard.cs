/*
 * Sets up one level tile on the zombie map. Init reads the saved results of the level in
 * SimpleMode and shows stars using the sprite of the hardest complexity that has a positive
 * result. It enables the collider only when allowed and shows a friend's avatar if one is recorded
 * for the level. Click enters the level; ShowThis re-initialises the map with the next index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class ZombieLevelCard : BaseBehaviour
{
    public ZombieMap map;

    public tk2dSprite sprite;
    public tk2dSprite[] stars;

    public LevelTypes levelType;

    public GameObject friendAvatar;

    public void Init(LevelTypes _levelType, bool enableThis)
    {
        // LevelTypes.None marks an empty slot: the tile is made unclickable and nothing else is
        // set.
        if (_levelType == LevelTypes.None)
        {
            cachedCollider.enabled = false;
            return;
        }

        levelType = _levelType;

		LevelData currentLevelData = null;

		// If the world or the level index is missing, the exception is caught and the tile stays
		// unclickable.
		try
        {
            currentLevelData = 
            ProfileService.instance.worlds[WorldTypes.SimpleMode].levels[(int)levelType];
        }
		catch
		{
			cachedCollider.enabled = false;
			return;
		}
 
		// Hard is checked first, then Middle, then Easy. First throws if results has no entry of
		// that type.
		if(currentLevelData.results.First(a => a.type == ComplexityLevelTypes.Hard).result > 0)
        {
			SetStars("star_1", currentLevelData.results.First(a => a.type == ComplexityLevelTypes.Hard).result);
        }
        else if (currentLevelData.results.First(a => a.type == ComplexityLevelTypes.Middle).result > 0)
        {
			SetStars("star_2", currentLevelData.results.First(a => a.type == ComplexityLevelTypes.Middle).result);
		}
        else if (currentLevelData.results.First(a => a.type == ComplexityLevelTypes.Easy).result > 0)
        {
			SetStars("star_3", currentLevelData.results.First(a => a.type == ComplexityLevelTypes.Easy).result);
		}
        else
        {
			SetStars(string.Empty, LevelResult.None);
        }

        if (!enableThis)
        {
            cachedCollider.enabled = false;
        }
        else
        {
            cachedCollider.enabled = true;
        }

		Dictionary<LevelTypes, IWFacebookUserEntity> levelFriends = 
			GameService.instance.mainWorkflow.friendsProgress;

		if(levelFriends.ContainsKey(levelType))
		{
			friendAvatar.SetActive(true);

			IWFacebookUserEntity friend = levelFriends[levelType];

			StartCoroutine(SpriteUtils.LoadAvatar(friend.id, friendAvatar, 0.6f, friend));
		}
		else
		{
			friendAvatar.SetActive(false);
		}
    }

    /// <summary>
    /// An empty sprite name leaves the stars as they are. Star i is opaque when the result's
    /// integer value is at least i + 1, so a result of 2 with three stars gives two opaque and one
    /// at half alpha.
    /// </summary>
    private void SetStars(string spriteName, LevelResult levelResult)
    {
        if(spriteName == string.Empty)
        {
            return;
        }

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetSprite(spriteName);

            if((int)levelResult >= i + 1)
            {
                stars[i].color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                stars[i].color = new Color(1f, 1f, 1f, 0.5f);
            }
		}
    }

	public void CreateFirework()
	{
		EffectController firework = GameService.instance.effectManager.GetEffect("Firework_Gold_Castle", true);

		// The effect pool may return nothing, in which case no firework plays.
		if(firework != null)
		{
			firework.cachedTransform.position = cachedTransform.position;
			firework.PlayAndReturn();
		}
	}

	public void Click()
    {
        GameService.instance.mainWorkflow.ToLevel(WorldTypes.SimpleMode, levelType);
    }

    public void ShowThis()
    {
        // The map is initialised with the level's integer value plus one.
        map.Init((int)levelType + 1);
    }
}
