/*
 * Fills one leaderboard row from a User: rank, name and score go into the texts at once, while the
 * avatar arrives later from a download coroutine that replaces the shown sprite through
 * overrideSprite. SetAvatarDefautl puts the default sprite back the same way.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One row of the leaderboard.
/// </summary>
public class ItemList : MonoBehaviour
{
	public Text txtTop;
	public Text txtName;
	public Text txtScore;
	public Image imageAvatar;
	public Sprite spriteAvatarDefault;

	/// <summary>
	/// The avatar comes from UrlImage, else from the Facebook id, as FaceBookMananger.ShowUI does.
	/// </summary>
	public void ShowItemList (User user)
	{
		txtTop.text = user.Top + string.Empty;
		txtName.text = user.Name;
		txtScore.text = user.HightScore + string.Empty;
		string url = string.Empty;
		// An Id without a UrlImage gets the Facebook graph picture, and a set UrlImage always
		// wins. With neither, no download starts and the current avatar stays.
		if (user.Id != string.Empty && user.UrlImage == string.Empty) {
			url = "https://graph.facebook.com/" + user.Id + "/picture?type=small";
		} else if (user.UrlImage != string.Empty) {
			url = user.UrlImage;
		}
		if (url != string.Empty)
			StartCoroutine (LoadImage (url));
	}

	IEnumerator LoadImage (string url)
	{
		WWW www = new WWW (url);
		yield return www;
		imageAvatar.overrideSprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f));
	}

	public void SetAvatarDefautl ()
	{
		imageAvatar.overrideSprite = spriteAvatarDefault;
	}
}
