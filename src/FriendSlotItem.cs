/*
 * One friend avatar slot in the scrollable friends list. InitializeItem stores the commander,
 * forwards presses to the owning panel and starts loading the avatar. SetEnabled greys out the
 * slot and turns off its collider.
 */
using Facebook;

using System.Collections;
internal class FriendSlotItem : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject avatarSprite;

	public MouseEventReceiver mouseEventReceiver;

	public FriendsPanelController container;

	public TowerCommander commander;

	public tk2dSprite borderSprite;

	private bool isEnabled;

	public FriendSlotItem()
	{
	}

	public void InitializeItem(TowerCommander commander)
	{
		this.commander = commander;
		this.mouseEventReceiver.onDown += this.DownHandler;
		this.StartCoroutine(this.LoadAvatar());
	}

	public void DownHandler(UnityEngine.Vector3 pos)
	{
		container.DownHandler();
	}

	public void OnClickHandler()
	{
		container.SelectFriend(this);
	}

	public void SetEnabled(bool enabled)
	{
		isEnabled = enabled;
		collider.enabled = enabled;
		UnityEngine.Color color;
		if (enabled)
		{
			color = UnityEngine.Color.white;
		}
		else
		{
			color = new UnityEngine.Color(0.7f, 0.7f, 0.7f, 0.7f);
		}
		borderSprite.color = color;
		avatarSprite.GetComponentInChildren<tk2dSprite>().color = color;
	}

	private IEnumerator LoadAvatar()
	{
		// The "bot" entry is drawn at 0.4 scale and real friends at 0.6.
		float scale = "bot".Equals(commander.friend.id) ? 0.4f : 0.6f;
		yield return StartCoroutine(
			SpriteUtils.LoadAvatar(commander.friend.avatarURL, avatarSprite, scale, commander.friend));
		// The tint is set again after loading so that the loaded avatar matches the state
		// SetEnabled last stored.
		if (isEnabled)
		{
			avatarSprite.GetComponentInChildren<tk2dSprite>().color = UnityEngine.Color.white;
		}
		else
		{
			avatarSprite.GetComponentInChildren<tk2dSprite>().color = new UnityEngine.Color(0.7f, 0.7f, 0.7f, 0.7f);
		}
	}
}
