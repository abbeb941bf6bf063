/*
 * Builds and manages the list of friend commanders. When logged in, it fetches friends, appends
 * the bot, turns them into commanders and fills the scroll panel with one slot each; when logged
 * out, it shows a single bot slot plus a login item. UpdateView greys out friends who already
 * command a tower on the level and hides the info panel, SelectFriend shows the info panel above a
 * tapped slot, and a press on any slot hides it. A lock plane is toggled from the wrapper's
 * hide-Unity event, which is unsubscribed on destroy.
 */
using System.Collections.Generic;
using Facebook;
internal class FriendsPanelController : UnityEngine.MonoBehaviour
{
	public ScrollPanel friendsContainer;

	public InfoPanel infoPanel;

	[UnityEngine.HideInInspector]
	public TowerCommander selectedCommander;

	public UnityEngine.GameObject rightButton;

	public UnityEngine.GameObject leftButton;

	private bool created;

	public UnityEngine.GameObject lockPlane;

	private string friendItemPrefab = "ui.friend.item";

	private string friendsPanelLoginItemPrefab = "ui.friends.panel.login.item";

	public FriendsPanelController()
	{
	}

	private void Awake()
	{
		friendsContainer.colliderHeight = 110f;
		LoadFriends();
		FBWrapper.Instance.HideUnityEvent += HideUnityEventHandler;
	}

	private void OnDestroy()
	{
		FBWrapper.Instance.HideUnityEvent -= HideUnityEventHandler;
	}

	public void UpdateView()
	{
		// Collects the ids of friends already assigned as commander to a placed tower; a set keeps
		// duplicate ids harmless.
		HashSet<string> commandingFriendIds = new HashSet<string>();
		foreach (TowerTargetPlace towerPlace in GameService.instance.levelManager.towerPlaces)
		{
			BaseTower tower = towerPlace.tower;
			if (tower != null && tower.commander != null)
			{
				commandingFriendIds.Add(tower.commander.friend.id);
			}
		}
		foreach (UnityEngine.Transform element in friendsContainer.elements)
		{
			FriendSlotItem slot = element.GetComponent<FriendSlotItem>();
			if (slot != null)
			{
				slot.SetEnabled(!commandingFriendIds.Contains(slot.commander.friend.id));
			}
		}
		// Any selection is dropped because the enabled states may have just changed.
		selectedCommander = null;
		infoPanel.gameObject.SetActive(false);
	}

	public void LoadFriends()
	{
		UnityEngine.Debug.Log("FriendsPanelController: LoadFriends");
		if (FBWrapper.Instance.IsLoggedIn)
		{
			FBWrapper.Instance.GetFriends(delegate(bool status, List<IWFacebookUserEntity> friends)
			{
				if (!status)
				{
					// A failed friends request still yields a list, so the bot is always offered.
					friends = new List<IWFacebookUserEntity>();
				}
				friends.Add(FBWrapper.Instance.FriendBot);
				TournamentServerManager.Instance.LoadTowerCommanders(friends, delegate(List<TowerCommander> commanders)
				{
					// The panel is cleared first so that reloading after login does not duplicate
					// slots.
					friendsContainer.Clear();
					foreach (TowerCommander commander in commanders)
					{
						UnityEngine.GameObject friendGameobject = UnityEngine.Object.Instantiate(
							UnityEngine.Resources.Load(this.friendItemPrefab)) as UnityEngine.GameObject;
						FriendSlotItem slot = friendGameobject.GetComponent<FriendSlotItem>();
						slot.InitializeItem(commander);
						slot.container = this;
						friendsContainer.AddElement(
							friendGameobject.transform,
							new List<MouseEventReceiver> { slot.mouseEventReceiver });
					}
					friendsContainer.colliderHeight = 110f;
					friendsContainer.gameObject.SetActive(true);
					friendsContainer.collider.enabled = true;
					leftButton.SetActive(true);
					rightButton.SetActive(true);
				});
			});
		}
		else if (!created)
		{
			// The created flag keeps the logged-out layout from being built more than once across
			// repeated LoadFriends calls.
			created = true;
			UnityEngine.Debug.Log("FriendsPanelController: creation");
			UnityEngine.GameObject friendGameobject =
				UnityEngine.Object.Instantiate(
					UnityEngine.Resources.Load(this.friendItemPrefab)
				) as UnityEngine.GameObject;
			FriendSlotItem slot = friendGameobject.GetComponent<FriendSlotItem>();
			slot.InitializeItem(TournamentServerManager.Instance.GetFriendBotCommander());
			slot.container = this;
			friendsContainer.AddElement(friendGameobject.transform, new List<MouseEventReceiver>());
			friendGameobject =
				UnityEngine.Object.Instantiate(
					UnityEngine.Resources.Load(this.friendsPanelLoginItemPrefab)
				) as UnityEngine.GameObject;
			tk2dButton button = friendGameobject.GetComponent<tk2dButton>();
			// The login item's button sends its message to this controller.
			button.targetObject = this.gameObject;
			friendsContainer.AddElement(friendGameobject.transform, new List<MouseEventReceiver>());
			// The panel's collider stays off until a logged-in load turns it back on.
			friendsContainer.collider.enabled = false;
		}
	}

	public void SelectFriend(FriendSlotItem item)
	{
		selectedCommander = item.commander;
		infoPanel.SetDetails(item.commander);
		// Parenting the panel to the slot makes it follow the slot as the list scrolls, 120 units
		// above it.
		infoPanel.cachedTransform.parent = item.transform;
		infoPanel.transform.localPosition = new UnityEngine.Vector3(0f, 120f, 0f);
		infoPanel.gameObject.SetActive(true);
	}

	public void DownHandler()
	{
		infoPanel.gameObject.SetActive(false);
	}

	public void OnLoginButtonClick()
	{
		// The game is paused for the login flow and resumed in the callback whatever the result,
		// then the list is reloaded.
		GameService.instance.Pause();
		FBWrapper.Instance.Login(this.GetType().Name, delegate(bool resp) {
			GameService.instance.Play();
			LoadFriends();
		});
	}

	private void HideUnityEventHandler(bool isShown)
	{
		if (isShown)
		{
			lockPlane.SetActive(false);
		}
		else
		{
			lockPlane.SetActive(true);
		}
	}
}
