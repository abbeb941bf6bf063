/*
 * A list row for one tower commander. Init is called with the commander and a "container"
 * argument; it fills the nickname, starts the avatar load and shows either the stats group or the
 * invite group, depending on whether the friend plays. UpdateView redraws the three bonus
 * percentages, and the details panel calls it again after upgrades. Clicking hands the row to the
 * container's SelectCommander, which sets isSelected.
 */
using UnityEngine;
using System.Collections.Generic;

class CommanderShopItem : BaseItemController {

	public GameObject avatar;
	public tk2dTextMesh nickname;
	public tk2dTextMesh fireRateBonus;
	public tk2dTextMesh rangeBonus;
	public tk2dTextMesh damageBonus;
	public GameObject selection;
	public GameObject inviteGroup;
	public GameObject statsGroup;

	[HideInInspector]
	public CommandersTabController container;

	[HideInInspector]
	public TowerCommander commander;
	
	private bool _isSelected = false;
	
	// ------------------- BaseItemController
	
	public bool isSelected {
		get {
			return _isSelected;
		}
		set {
			_isSelected = value;
			
			// Rows without a selection object only track the flag.
			if(selection != null) {
				selection.SetActive(value);
			}
		}
	}
	
	public override void Init (object obj, System.Collections.Generic.Dictionary<string, object> args) {
		Initialize(obj as TowerCommander);
		// args must hold a "container" key: a missing key throws, and a value of another type
		// leaves container null.
		container = (args["container"] as CommandersTabController);
	}
	
	public void Initialize(TowerCommander commander) {
		this.commander = commander;
		nickname.text = commander.friend.nickName;
		// The bot's avatar is loaded at 0.375 scale and every other avatar at 0.5.
		float size = "bot" == commander.friend.id ? 0.375f : 0.5f;
		StartCoroutine(SpriteUtils.LoadAvatar(commander.friend.avatarURL, avatar, size, commander.friend));
		
		if(inviteGroup != null && statsGroup != null) {
			if(commander.friend.isPlayingGame) {
				inviteGroup.SetActive(false);
				statsGroup.SetActive(true);
			} else {
				inviteGroup.SetActive(true);
				statsGroup.SetActive(false);
			}
		}
		
		UpdateView();
	}
	
	public void UpdateView() {
		fireRateBonus.text = ((int)(commander.fireRateBonus * 100)).ToString() + "%";
		rangeBonus.text = ((int)(commander.rangeBonus * 100)).ToString() + "%";
		damageBonus.text = ((int)(commander.damageBonus * 100)).ToString() + "%";
	}
	
	public void OnClick() {
		container.SelectCommander(this);
	}
	
	public void InviteFriend() {
		FBWrapper.Instance.InviteFriends(LanguageDispatcher.instance.GetString("invite_descr"), LanguageDispatcher.instance.GetString("invite_title"), delegate(bool _) {});
	}
}
