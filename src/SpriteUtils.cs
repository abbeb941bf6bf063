using System.Collections;
using UnityEngine;

/// <summary>
/// Puts avatar pictures on the game's avatar objects (a textured quad scaled to the picture's size
/// on screen).
/// </summary>
static class SpriteUtils
{
	/// <summary>
	/// A coroutine: an address ("http...") is downloaded, any other name is a picture of the game's
	/// Resources ("default_avatar", the bots' pictures); a failed download leaves the object as it
	/// is. The user is the one the picture belongs to; one with no address (the friend bot) gets
	/// the picture named after its id.
	/// </summary>
	public static IEnumerator LoadAvatar(string avatar, GameObject target, float scale, IWFacebookUserEntity user = default(IWFacebookUserEntity))
	{
		if (avatar == null)
		{
			avatar = user.id;
		}
		if (avatar.StartsWith("http"))
		{
			WWW www = new WWW(avatar);
			yield return www;
			if (www.error == null)
			{
				SetTexture(target, www.texture, scale);
			}
		}
		else
		{
			SetTexture(target, Resources.Load(avatar, typeof(Texture2D)) as Texture2D, scale);
		}
	}

	public static void SetTexture(GameObject target, Texture texture, float scale)
	{
		target.GetComponent<Renderer>().material.mainTexture = texture;
		target.transform.localScale = new Vector3(scale, scale, 1f);
	}
}
