/*
 * Collectible coin that pays 50 money on player contact, or hides itself ten seconds after
 * SetDeActive.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour{

	public void SetDeActive () {
		Invoke ("DeActive",10f);
	}
	void DeActive () {
		gameObject.SetActive (false);
	}
	void OnTriggerEnter (Collider other) {
		if (other.CompareTag ("Player")) {
			ScoreManager.SetMoney(50);
			gameObject.SetActive (false);
		}
	}
}
