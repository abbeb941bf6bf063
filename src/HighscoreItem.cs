/*
 * Fills one leaderboard row from a friend's result. The row stays hidden until the user lookup
 * succeeds, then shows the place, name and wave count, and loads the avatar at half scale when the
 * user id is "bot".
 */
using UnityEngine;

class HighscoreItem : BaseBehaviour 
{
	public GameObject avatar;
	
	public tk2dTextMesh friendName;
	public tk2dTextMesh friendResult;
	
	public tk2dTextMesh placeLabel;
	
	public void Init(FriendsFacebookResultsElement element, int place)
	{
		cachedGameObject.SetActive(false);
		
		if (element != null)
		{
           
			FBWrapper.Instance.GetUser(element.userId, delegate (bool res, IWFacebookUserEntity user) 
			{
				if (res)
				{
					cachedGameObject.SetActive(true);
					
					float scale = "bot".Equals(user.id)? 0.375f : 0.75f;
					
					
					placeLabel.text			= place.ToString();
					
					friendName.text			= user.fullName;
					friendResult.text		= element.wavesCount.ToString();

					StartCoroutine(SpriteUtils.LoadAvatar(user.avatarURL, avatar, scale, user));
				}
			});
		}
	}  
}
