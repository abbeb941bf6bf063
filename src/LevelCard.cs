/*
 * Sets up one level button on a world map from the saved profile. A closed level shows sprite
 * suffix 1, hides its label and ignores clicks. An opened level shows suffix 2 to 5 according to
 * its Easy result and numbers itself from 1. While it has no result, it takes the highlight
 * effect. Click passes the world and the level to the main workflow.
 */
using UnityEngine;
using System.Linq;

class LevelCard : BaseBehaviour
{
	public WorldDefinition worldDefinition;
	public LevelTypes level;
	public tk2dSprite sprite;
	public tk2dButton button;
	public tk2dTextMesh levelLabel;
	
	public void Init(WorldDefinition wd, Camera camera, LevelTypes _level, Transform levelCardEffect)
	{
		worldDefinition = wd;
		level = _level;
		
		// First throws if the profile has no entry for this level, and the Easy lookup below does
		// the same.
		LevelData levelData = ProfileService.instance.worlds[worldDefinition.worldType].levels.AsEnumerable().First(a => { return a.levelType == level; } );
		if (!levelData.opened) {
			sprite.SetSprite(worldDefinition.levelSpritePrefix + "1");
			levelLabel.gameObject.SetActive(false);
			button.collider.enabled = false;
		}
		else {
			ComplexityResult complexity = levelData.results.AsEnumerable().First(a => { return a.type == ComplexityLevelTypes.Easy; } );
			switch (complexity.result) {
				case LevelResult.None:
					sprite.SetSprite(worldDefinition.levelSpritePrefix + "2");
					Vector3 pos = levelCardEffect.position;
					pos.x = sprite.transform.position.x;
					pos.y = sprite.transform.position.y;
					pos.z = 0.1f;
					levelCardEffect.position = pos;
					// If several cards receive the same effect, the last card initialised with no
					// result keeps it.
					levelCardEffect.parent = cachedTransform;
					break;
				case LevelResult.Bronze:
					sprite.SetSprite(worldDefinition.levelSpritePrefix + "3");
					break;
				case LevelResult.Silver:
					sprite.SetSprite(worldDefinition.levelSpritePrefix + "4");
					break;
				case LevelResult.Gold:
					sprite.SetSprite(worldDefinition.levelSpritePrefix + "5");
					break;
			}
			levelLabel.gameObject.SetActive(true);
			levelLabel.text = ((int)level + 1).ToString();
			button.collider.enabled = true;
		}
	}

	public void Click()
	{
		GameService.instance.mainWorkflow.ToLevel(worldDefinition.worldType, level);
	}
}
