/*
 * Shows the leaderboard in a scroll list backed by a pool of 200 row objects made at start.
 * PostUserToServer sends the user's id, name, high score and email to the leaderboard server.
 * WaitPostServer shows an activity indicator; on success it copies the first returned record into
 * the local user, fills one pooled row per remaining record and resizes the content to fit.
 * SetDefautlItemList hides the rows again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ListContent : MonoBehaviour
{
	public RectTransform listContent;
	public GridLayoutGroup gridLayout;
	public GameObject itemList;
	public ScrollRect scroll;
	private List<GameObject> listItemList;
	FaceBookMananger faceManager;
	GameController gameController;
	ShareManager shareManager;
	/// <summary>
	/// Counts filled rows plus one and sets the content height.
	/// </summary>
	int countItem = 1;

	void Start ()
	{
		Application.runInBackground = true;
		gameController = FindObjectOfType (typeof(GameController)) as GameController;
		faceManager = FindObjectOfType (typeof(FaceBookMananger)) as FaceBookMananger;
		shareManager = FindObjectOfType(typeof(ShareManager)) as ShareManager;
		listItemList = new List<GameObject>();
	
		// The template itself is slot 0 and 199 clones share its parent, so at most 200 rows can
		// be shown.
		itemList.SetActive(false);
		listItemList.Add(itemList);
		for (int i = 1; i < 200; i++) {
			GameObject item = Instantiate(itemList);
			item.transform.SetParent(itemList.transform.parent);
			item.SetActive(false);
			listItemList.Add(item);
		}
	
	}

	/// <summary>
	/// activity indicator luc thong bao tap score
	/// </summary>
	public void PostUserToServer (User user)
	{
		// Reset so the height reflects only this response.
		countItem = 1;
		string url = "https://leaderboard.example/game/Index.php";
		WWWForm form = new WWWForm();
		form.AddField("id", user.Id);
		form.AddField("name", user.Name);
		form.AddField("score", user.HightScore + string.Empty);
		form.AddField("email", user.Email);
		WWW www = new WWW(url, form);
		Debug.Log(" 0000000000000000000000000 ");
		StartCoroutine(WaitPostServer(www));
	}
	public void LoadMore()
	{
		string url = "http://leaderboard.example/game/Index.php";
		WWWForm form = new WWWForm();
		form.AddField(	"number",listItemList.Count);
		WWW www = new WWW(url, form);
	}
	public IEnumerator WaitPostServer (WWW www)
	{
		//activity indicator hien len
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
		int length = 200;
		shareManager.ShowToast("Please Wait...");
		yield return www;
		if (www.error == null) {
			ArrayUser arrUser = JsonUtility.FromJson<ArrayUser>(www.text);
			// The first record is the posting user's own entry; the rest are leaderboard rows.
			User us = arrUser.result [0];	
			// Stays 200 in the toast when the request fails.
			length = arrUser.result.Length - 1;
			User user = gameController.GetUser ();
			user.Name = us.Name;
			user.HightScore = us.HightScore;
			user.Top = us.Top;
			// TotalScore is only raised to the server's high score, never lowered.
			if (user.TotalScore < us.HightScore) {
				user.TotalScore = us.HightScore;
			}
			faceManager.ShowUI (user);
			// Rows are filled before the user is saved.
			yield return StartCoroutine(ShowListUser (arrUser.result));
			gameController.SaveUser (user);
		
		}
		shareManager.ShowToast("Top " + length + " Highest Scores");
		Handheld.StopActivityIndicator();
	}

	IEnumerator ShowListUser (User[] users)
	{
		// Record i goes to pool slot i-1 with rank i, so more than 200 records after the first
		// would exceed the pool.
		for (int i=1,l = users.Length; i <l; i++) {
			User u = users [i];
			u.Top = i;
			GameObject obj = listItemList [i - 1];
			obj.SetActive (true);
			ItemList item = obj.GetComponent<ItemList> ();
			countItem ++;
			item.ShowItemList (u);
		}
		yield return null;
		StartCoroutine (SetSizeListcontent ());
	}

	public void SetDefautlItemList ()
	{	
		foreach (GameObject go in listItemList) {
			if (go.activeSelf) {
				//reset avatar
				go.GetComponent<ItemList> ().SetAvatarDefautl ();
				go.SetActive (false);
			}
		}
	}

	IEnumerator SetSizeListcontent ()
	{
		// Waits until the end of the frame in which the rows were activated.
		yield return new WaitForEndOfFrame ();
		float y = gridLayout.cellSize.y;
		float spacey = gridLayout.spacing.y;
		// Example: cell height 100, spacing 10 and 5 rows give countItem 6 and a height of 660.
		float sizeY = y * countItem + spacey * countItem;
		listContent.sizeDelta = new Vector2 (listContent.sizeDelta.x, y);
		listContent.sizeDelta = new Vector2 (listContent.sizeDelta.x, sizeY);

	}
}
