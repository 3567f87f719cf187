/*
 * Drives Facebook login, the once-a-day share and invite rewards, and the player's profile panel.
 * Start initialises the SDK and colours the share and invite buttons by the last reward dates,
 * which are kept in PlayerPrefs as Base64 text. Login, share and invite all report to
 * HandleResult, which uses four flags to tell which action finished. A share or invite waiting on
 * login is launched once login succeeds, and a completed one pays 500 coins and stores today's
 * date. After a login with no stored id, two Graph API requests fill in the user's name, email, id
 * and picture URL, then save the user and refresh the panel.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.MiniJSON;
using System.Globalization;

public class FaceBookMananger : MonoBehaviour
{
	public GameController gameController;
	public ShareManager shareManager;
	public Button btnLogin;
	public Button btnShare;
	public Button btnInvite;
	public Image imageAvatar;
	public Text txtName;
	public Text txtScore;
	public Text txtTop;
	public GameObject listUser;
	public Text txtInfor;
	/// <summary>
	/// isShare and isInvite mark an action whose result is awaited; the isLogin flags mark an
	/// action waiting for login to finish first.
	/// </summary>
	bool isShare = false;
	bool isInvite = false;
	bool isLoginShare=false;
	bool isLoginInvite=false;
	/// <summary>
	/// When true, the next successful profile fetch posts the user to the leaderboard server.
	/// </summary>
	[HideInInspector]
	public bool isShowLeaderboard = false;
	Color colorDefaul;
	Color colorUsed;
	ListContent listContent;
	void Start ()
	{
		// Looked up at runtime because Callback_GetInfoUser may post to the leaderboard through
		// it.
		listContent = FindObjectOfType (typeof(ListContent)) as ListContent;
		colorUsed = new Color (0.6f, 0.6f, 0.6f);
		// The login button's image colour is the normal colour that CheckTime restores on the
		// share and invite buttons.
		colorDefaul = btnLogin.GetComponentInChildren<Image> ().color;
		FB.Init (OnInitComplete, OnHideUnity);
		CheckTime ();
	
	}

	private void OnInitComplete ()
	{
		//Kiem tra account ton tai hay chua
		User u = gameController.GetUser ();
		HideUI (u.Id);
		// A stored id shows the saved profile even when the SDK reports no active login.
		if (FB.IsLoggedIn || u.Id != string.Empty) {
			ShowUI (u); 
		}
	}

	void HideUI (string id)
	{
		// The leaderboard list replaces the login button only when there is both a live login and
		// a stored id.
		if (FB.IsLoggedIn && id != string.Empty) {
			listUser.SetActive (true);
			txtInfor.gameObject.SetActive (false);
			btnLogin.gameObject.SetActive (false);
		} else {
			listUser.SetActive (false);
			txtInfor.gameObject.SetActive (true);
			btnLogin.gameObject.SetActive (true);
		}
	}

	private void OnHideUnity (bool isGameShown)
	{
		Debug.Log (isGameShown);
	}
	/// <summary>
	/// Shows the UI when login success or not login yet
	/// </summary>
	public void ShowUI (User user)
	{
		txtName.text = "Name: " + user.Name;
		txtScore.text = "High Score: " + user.HightScore + string.Empty;
		if (user.Top != 0) {
			txtTop.text = "Top: " + user.Top + string.Empty;
		} else {
			txtTop.text = " ";
		}
		string url = string.Empty;
		// A saved picture URL wins, otherwise one is built from the id; with neither, the avatar
		// is left unchanged.
		if(user.Id != string.Empty && user.UrlImage==string.Empty){
			url = "https://graph.facebook.com/" + user.Id + "/picture?type=small";
		}else if(user.UrlImage != string.Empty){
			url = user.UrlImage;
		}

		if (url != string.Empty)
			StartCoroutine (LoadImage (url));
	}

	public void CallFBLogin ()
	{
		if (InternetStatus ()) {
			List<string> perms = new List<string> ();
			perms.Add ("public_profile");
			perms.Add ("email");
			perms.Add ("user_friends");
			// The login result goes to HandleResult, which continues any pending share or invite.
			FB.LogInWithReadPermissions (perms, HandleResult);
		} else {
			shareManager.ShowToast("No internet, Please check your internet connection and try again");
		}
	}

	private void GetInfoUser ()
	{
		
		// Both requests run independently; each callback reads the current user from
		// gameController, sets its own fields and saves it.
		FB.API ("/me?fields=id,name,email", HttpMethod.GET, Callback_GetInfoUser);
		FB.API ("/me/picture?redirect=false", HttpMethod.GET, Callback_GetURLImage);
		
	}

	void Callback_GetURLImage (IGraphResult result)
	{
		string message;
		// On an error or a lost login, only a local message is built and the user stays unchanged.
		if (result.Error != null) {
			message = "Error Response:\n" + result.Error;
		} else if (!FB.IsLoggedIn) {
			message = "Login cancelled by Player";
		} else {
			// With redirect=false the Graph API returns the picture URL under data.url instead of
			// the image itself.
			IDictionary dict = result.ResultDictionary ["data"] as IDictionary;
			string url = dict ["url"].ToString ();
			User us = gameController.GetUser ();
	
			us.UrlImage = url;
			gameController.SaveUser (us);
			ShowUI (us);
		
		}
		
	}

	void Callback_GetInfoUser (IGraphResult result)
	{
		string message;
		if (result.Error != null) {
			message = "Error Response:\n" + result.Error;
		} else if (!FB.IsLoggedIn) {
			message = "Login cancelled by Player";
		} else {
			var dict = Json.Deserialize (result.RawResult) as IDictionary;
			string name = dict ["name"].ToString ();
			// Concatenation gives an empty string when the response has no email entry, where
			// ToString would throw.
			string email = dict ["email"] + string.Empty;
			string id = dict ["id"].ToString ();
			User us = gameController.GetUser ();
			us.Id = id;
			us.Name = name;
			us.Email = email;
			gameController.SaveUser (us);
			ShowUI (us);
			// HideUI now sees the new id, so the list replaces the login button.
			HideUI (us.Id);
			if (isShowLeaderboard) {
				isShowLeaderboard = false;
				listContent.PostUserToServer(us);
			}
				
		}
		
	}

	IEnumerator LoadImage (string url)
	{
		Application.runInBackground = true;
		WWW www = new WWW (url);
		yield return www;
		// The whole downloaded texture becomes the sprite, pivoted at its centre.
		Sprite sp = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f));
		imageAvatar.overrideSprite = sp;
	}

	public void ShareLinkFaceBook ()
	{
		if (InternetStatus ()) {
			// IsSaveDate returns -1 only when the stored date is before today, which limits the
			// reward to once per calendar day.
			if (IsSaveDate (Config.KEY_SHARE) == -1) {
				
				if (FB.IsLoggedIn) {
					isShare = true;
					FacebookDelegate<IShareResult> callback = HandleResult;
					FB.ShareLink (
						new Uri ("https://play.google.com/store/apps/details?id=com.example.shooter"),
						string.Empty,
						string.Empty,
						null,
						callback);
				} else {
					// The share is deferred until HandleResult sees the login succeed.
					isLoginShare = true;
					CallFBLogin ();
				}
			} else {
				shareManager.ShowToast ("Just once daily");
			}
		} else {
			shareManager.ShowToast("No internet, Please check your internet connection and try again");
		}
	}

	public void InviteFriend ()
	{
		if (InternetStatus ()) {
			if (IsSaveDate (Config.KEY_INVITE) == -1) {
				if (FB.IsLoggedIn) {
					isInvite = true;
					FB.Mobile.AppInvite (
						new Uri ("https://fb.me/YOUR_APP_LINK_ID"),
						new Uri ("http://leaderboard.example/game/icong400.png"),
						HandleResult);
				} else {
					isLoginInvite = true;
					CallFBLogin ();
				}
			} else {
				shareManager.ShowToast ("Just once daily");
			}
		} else {
			shareManager.ShowToast("No internet, Please check your internet connection and try again");
		}
	}

	/// <summary>
	/// Shared callback for login, share and invite. On failure, cancellation or an empty result it
	/// clears the pending flags, but clears isShare or isInvite only while that action has not yet
	/// been rewarded today.
	/// </summary>
	protected void HandleResult (IResult result)
	{
		if (result == null) { 
			if (IsSaveDate (Config.KEY_SHARE) == -1) {
				isShare = false;
			}
			if (IsSaveDate (Config.KEY_INVITE) == -1) {
				isInvite = false;
			} 
			return;
		}
		// Some platforms return the empty string instead of null.
		if (!string.IsNullOrEmpty (result.Error)) {
			if (IsSaveDate (Config.KEY_SHARE) == -1) {
				isShare = false;
			}
			if (IsSaveDate (Config.KEY_INVITE) == -1) {
				isInvite = false;
			}
			if (isLoginShare) {
				isLoginShare = false;
			}
			if (isLoginInvite) {
				isLoginInvite = false;
			}
		} else if (result.Cancelled) {
			if (IsSaveDate (Config.KEY_SHARE) == -1) {
				isShare = false;
			}
			if (IsSaveDate (Config.KEY_INVITE) == -1) {
				isInvite = false;
			}
			if (isLoginShare) {
				isLoginShare = false;
			}
			if (isLoginInvite) {
				isLoginInvite = false;
			}

		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			// A non-empty raw result counts as success. A login result also lands here with
			// isShare and isInvite false, so it pays nothing.
			if (isShare) {
				ScoreManager.SetMoney (500);
				shareManager.ShowToast ("YOU EARNED " + 500 + " COIN");
				// Saving with the invariant culture lets CheckTime and IsSaveDate parse the date
				// back the same way; this blocks a second reward until the next day.
				SaveString (Config.KEY_SHARE, DateTime.Today.ToString (CultureInfo.InvariantCulture));
				isShare = false;
			}
			if (isInvite) {
				ScoreManager.SetMoney (500);
				shareManager.ShowToast ("YOU EARNED " + 500 + " COIN");
				SaveString (Config.KEY_INVITE, DateTime.Today.ToString (CultureInfo.InvariantCulture));
				isInvite = false;

			}
			// Greys the button just used.
			CheckTime ();

			// After a login started by ShareLinkFaceBook, the share runs now, and its own result
			// comes back here with isShare set.
			if (isLoginShare) {
				isLoginShare = false;
				isShare = true;
				FacebookDelegate<IShareResult> callback = HandleResult;
				FB.ShareLink (
					new Uri ("https://play.google.com/store/apps/details?id=com.example.shooter"),
						string.Empty,
						string.Empty,
						null,
						callback);
			}
			if (isLoginInvite) {
				isLoginInvite = false;
				isInvite = true;
				FB.Mobile.AppInvite (
						
						new Uri ("https://fb.me/YOUR_APP_LINK_ID"),
						new Uri ("http://leaderboard.example/game/icong400.png"),
						HandleResult);
			}
			User us = gameController.GetUser ();
			// The profile is fetched only when no id is stored yet.
			if (us.Id == string.Empty) {
				GetInfoUser ();
				
			}

		} else {
			if (IsSaveDate (Config.KEY_SHARE) == -1) {
				isShare = false;
			}
			if (IsSaveDate (Config.KEY_INVITE) == -1) {
				isInvite = false;
			}
			if (isLoginShare) {
				isLoginShare = false;
			}
			if (isLoginInvite) {
				isLoginInvite = false;
			}
		}
	}

	/// <summary>
	/// get date time saved
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
		public string GetString(string key){
		// A missing key falls back to the Base64 of a fixed date string, so it still decodes to a
		// parseable date.
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes("4/13/2016 12:00:00 AM");
		string myString = System.Convert.ToBase64String(bytes);
		byte[] base64Bytes = System.Convert.FromBase64String(PlayerPrefs.GetString(key,myString));
		return System.Text.Encoding.UTF8.GetString(base64Bytes);
	}
	/// <summary>
	/// need to save data ascii
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="data">Data.</param>
	public void SaveString (string key, string data)
	{
		// Values are stored as Base64 of their UTF-8 bytes; GetString reverses this.
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
		string myString = System.Convert.ToBase64String(bytes);
		PlayerPrefs.SetString (key,myString);
	}
	void CheckTime ()
	{
		DateTime dateNow = DateTime.Today;
		DateTime daysaveshare = DateTime.Parse (GetString (Config.KEY_SHARE), CultureInfo.InvariantCulture);
		DateTime daysaveInvite = DateTime.Parse (GetString (Config.KEY_INVITE), CultureInfo.InvariantCulture);
		

		// DateTime.CompareTo gives -1 only for an earlier date, so a saved date of today or later
		// greys the button.
		if (daysaveshare.CompareTo (dateNow) != -1) {
			btnShare.GetComponentInChildren<Image> ().GetComponentInChildren<Text> ().color = colorUsed;
			btnShare.GetComponentInChildren<Image> ().color = colorUsed;
		} else {
			btnShare.GetComponentInChildren<Image> ().GetComponentInChildren<Text> ().color = Color.white;
			btnShare.GetComponentInChildren<Image> ().color = colorDefaul;
		}
		
		
		if (daysaveInvite.CompareTo (dateNow) != -1) {
			btnInvite.GetComponentInChildren<Image> ().GetComponentInChildren<Text> ().color = colorUsed;
			btnInvite.GetComponentInChildren<Image> ().color = colorUsed;
		} else {
			btnInvite.GetComponentInChildren<Image> ().GetComponentInChildren<Text> ().color = Color.white;
			btnInvite.GetComponentInChildren<Image> ().color = colorDefaul;
		}

	}
	/// <summary>
	/// Returns -1, 0 or 1 for a saved date before, equal to or after today; callers treat -1 as
	/// available.
	/// </summary>
	public int IsSaveDate(string key){
		DateTime dateNow = DateTime.Today;
		DateTime daysaveshare = DateTime.Parse (GetString (key), CultureInfo.InvariantCulture);
		return daysaveshare.CompareTo (dateNow);
	}
	/// <summary>
	/// Checks only that some network is reachable, not that a request will succeed.
	/// </summary>
	public bool InternetStatus(){
		bool isConnect = false;
		 if(Application.internetReachability!=NetworkReachability.NotReachable){
			isConnect = true;
		}
		return isConnect;
	}
	
	
}
