/*
 * Shows the best wave count for a level: either the current player's own result or the top
 * Facebook friend's. It compares the player's count with the highest friend result, fills in the
 * name and score, and loads the avatar asynchronously. The whole item stays hidden when no friend
 * has a result for the level.
 */
using UnityEngine;
using System.Linq;

class BestScoreItem : BaseBehaviour {
	public GameObject avatar;
	public tk2dTextMesh friendName;
	public tk2dTextMesh friendResult;
	
	public void Init(LevelTypes level, int curCount) {
		// Friend results store the level as the enum value plus one.
		var friends = ProfileService.instance.friendFacebookResults.list.Where(b => b.level == (int)level + 1);
		if(friends.Count() > 0) {
			int max = 0;
			foreach(var friend in friends) {
				if(friend.wavesCount > max) {
					max = friend.wavesCount;
				}
			}
			// The player is shown only when strictly ahead. A tie goes to the friend, and with max
			// starting at 0 a zero count never beats friends.
			if(curCount > max) {
				var user = FBWrapper.Instance.CurrentUser;
				cachedGameObject.SetActive(true);
				// Bot users get avatar scale 6/16 (0.375), everyone else 12/16 (0.75).
				float scale = "bot".Equals(user.id) ? 6.0f / 16.0f : 12.0f / 16.0f;	
				friendName.text = user.fullName;
				friendResult.text = curCount.ToString();
				StartCoroutine(SpriteUtils.LoadAvatar(user.avatarURL, avatar, scale, user));
			} else {
				// Picks the first friend whose count equals the maximum. The item stays hidden if
				// the user lookup fails.
				var friend = friends.First(a => a.wavesCount == max);		
				FBWrapper.Instance.GetUser(friend.userId, (res, user) => {
					if(res) {
						cachedGameObject.SetActive(true);
						float scale = "bot".Equals(user.id) ? 6.0f / 16.0f : 12.0f / 16.0f;					
						friendName.text = user.fullName;
						friendResult.text = max.ToString();
						StartCoroutine(SpriteUtils.LoadAvatar(user.avatarURL, avatar, scale, user));
					}
				});
			}
		} else {
			cachedGameObject.SetActive(false);
		}
	}
}
