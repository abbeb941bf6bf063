/*
 * Card for one network level with a bet: it shows the level sprite, the bet, and a prize of twice
 * the bet. A click first checks the connection. If the profile has at least as many stars as the
 * bet, the map starts the level; otherwise the bank window opens to buy stars.
 */
using UnityEngine;

class NetworkLevelCard : BaseBehaviour
{
	public tk2dSprite sprite;
	public tk2dButton button;
	public MouseEventReceiver mouseEventReceiver;
	public tk2dTextMesh betLabel;
	public tk2dTextMesh priseLabel;
	
	[HideInInspector]
	public NetworkMap map;
	[HideInInspector]
	public NetworkLevelDescriptor level;
	
	public void Init(NetworkLevelDescriptor level)
	{
		this.level = level;
		sprite.SetSprite("pvp." + ((int)level.level + 1));
		betLabel.text = "©" + level.bet;
		priseLabel.text = "©" + (level.bet * 2);
		// The map reuses its cards, so the subscription of an earlier Init is taken off first.
		mouseEventReceiver.onClick -= ClickHandler;
		mouseEventReceiver.onClick += ClickHandler;
	}
	
	public void OnLevelSelect()
	{
		ConnectChecker.CheckAndDo(delegate(bool status) {
			if (!status) {
				return;
			}
			if (ProfileService.instance.commonData.stars >= level.bet)
				map.StartLevel(level);
			else {
				// The bank window opens at the map's position, 5 units lower on z.
				WindowPanelController bankWindow = WindowManager.instance.OpenWindow(WindowTypes.Bank, map.cachedTransform.position + new Vector3(0.0f, 0.0f, -5.0f));
				ZombieBank zombieBank = bankWindow.mainWindowScript as ZombieBank;
				zombieBank.InitAsBuyStars();
			}
			
		});
	}
	
	void ClickHandler(Vector3 pos)
	{
		OnLevelSelect();
	}
}
