/*
 * A shop tab listing tower commanders in a ScrollList, with a details panel for the selected one
 * and a panel for the player's own commander. LoadCommanders first shows only the friend bot and
 * selects it. When the player is logged in to Facebook and online, it then loads friends plus the
 * bot from the server and refills the list; otherwise it shows the login button and takes the
 * player's skills from the profile. OnShow and OnHide move the money box, toggle the crystal box
 * and add or remove the lockPlane handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

class CommandersTabController : ShopTabController {

	public ScrollList commandersContainer;
	
	public CommanderDetailsPanelController detailsPanel;
	public CommanderShopItem mySkillsPanel;
	public GameObject fbLoginButton;
	public GameObject crystallsBox;
	
	public Transform moneyBox;
	public Camera viewCamera;
	public GameObject lockPlane;
	
	private CommanderShopItem selectedCommander;
	
	private List<TowerCommander> commanders;
	
	private Vector3 initialMoneyBoxPosition;

	public override void OnShow () {
		// OnHide restores this saved position, so each OnShow should be paired with one OnHide;
		// the same holds for the event subscription below.
		initialMoneyBoxPosition = moneyBox.localPosition;
		moneyBox.localPosition = new Vector3(290, -670, 0);
		crystallsBox.SetActive(false);
		UpdateView();
		FBWrapper.Instance.HideUnityEvent += HideUnityEventHandler;
	}
	
	public override void OnHide () {
		moneyBox.localPosition = initialMoneyBoxPosition;
		crystallsBox.SetActive(true);
		FBWrapper.Instance.HideUnityEvent -= HideUnityEventHandler;
	}
	
	public void UpdateView() {
		LoadCommanders();
	}
	
	public void SelectCommander(CommanderShopItem commander) {
		if(selectedCommander != null) {
			selectedCommander.isSelected = false;
		}
		selectedCommander = commander;
		selectedCommander.isSelected = true;
		detailsPanel.ShowCommanderDetails(selectedCommander);
	}
	
	// ----------- private
	
	private void LoadCommanders() {
		// Start list from friend bot commander
		commanders = new List<TowerCommander> { TournamentServerManager.Instance.GetFriendBotCommander() };
		commandersContainer.Init(GetDataList, new Dictionary<string, object> { { "container", this } } );
		// items[0] is the bot's row, because commanders was just set to that single entry.
		SelectCommander(commandersContainer.items[0] as CommanderShopItem);
		
		if(FBWrapper.Instance.IsLoggedIn && Application.internetReachability != NetworkReachability.NotReachable) {
			
			fbLoginButton.SetActive(false);
			FBWrapper.Instance.GetFriends(delegate (bool status, List<IWFacebookUserEntity> friends) {
				if(!status) {
					friends = new List<IWFacebookUserEntity>();
				}
				// The bot is added even when fetching friends failed, so the server request always
				// has at least one user.
				friends.Add(FBWrapper.Instance.FriendBot);
				TournamentServerManager.Instance.LoadTowerCommanders(friends, delegate (List<TowerCommander> commanders) {
					Debug.Log ("Commanders: " + commanders.Count);
					this.commanders = commanders;
					commandersContainer.InitWithCoroutine(
							GetDataList,
							new Dictionary<string, object> { 
								{ "container", this } 
							}, 
								delegate () {}
					);
				});
				
				// This runs alongside the list load, and data[0] is the current user's commander.
				TournamentServerManager.Instance.LoadTowerCommanders(new List<IWFacebookUserEntity> { FBWrapper.Instance.CurrentUser }, delegate(List<TowerCommander> data) {
					mySkillsPanel.Init(data[0], new Dictionary<string, object> { { "container", this } } );
				});
			});
		} else {
			fbLoginButton.SetActive(true);
			
			mySkillsPanel.commander = ProfileService.instance.playerCommanderSkills;
			mySkillsPanel.UpdateView();
		}
	}
	
	private List<object> GetDataList() {
		// The field is read at call time, so each Init sees the latest list.
		return commanders.OfType<object>().ToList();
	}
	
	public void OnLoginButtonClick() {
		ConnectChecker.CheckAndDo(delegate(bool ok) {
			if (ok)
				FBWrapper.Instance.Login(GetType().Name, delegate (bool resp) {
					LoadCommanders();
				});
		});
	}
	
	private void HideUnityEventHandler(bool isShown) {
		if(isShown) {
			lockPlane.SetActive(false);
		} else {
			lockPlane.SetActive(true);
		}
	}
}
