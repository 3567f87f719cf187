/*
 * Spawns enemies in score-gated levels from pools built once at start. Start instantiates every
 * level's enemies inactive and groups them per level into three typed arrays. ActiveLevel, called
 * from Start and every Update, starts one spawning coroutine per type once the score reaches a
 * random threshold drawn for the next level. Each coroutine reactivates the first inactive pooled
 * enemy of its type at that type's spawn point, but only while the player lives and the game is in
 * PLAY. ResetAllEnemy deactivates every pooled enemy and restarts from level one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inspector-set description of one level. Order matters, since Start pairs entry j with
/// spawnPoints[j] and ActiveLevel reads entries 0, 1 and 2.
/// </summary>
[System.Serializable]
public class EnemyCatorgaryLevel
{
	public string NameCatorgiryLevel;
	public EnemyItem[] enemyItems;

}
/// <summary>
/// Pooled instances for one level, with one array per enemy type; an array stays null if no item of
/// that level carries the matching name.
/// </summary>
[System.Serializable]
public class EnemyPoolLevel
{
	public GameObject[] Hellphant;
	public GameObject[] Zombear;
	public GameObject[] Zombunny;
}

public class EnemyManager : MonoBehaviour
{
	public static EnemyManager control;
	public PlayerHealth_1 playerHealth; 
	public ParticleSystem core;
	public Transform[] spawnPoints;
	public GameObject[] objects;
	public EnemyCatorgaryLevel[] enemyCatorgaryLevels;
	public int[] numberEnemy;
	public int[] timeDelayActiveEnemy;

	EnemyPoolLevel[] enemyPoolLevels;
	public GameController gameController;
	/// <summary>
	/// isRandom is cleared whenever a level starts, so the next Update draws scoreRandom, the score
	/// needed to start the following level.
	/// </summary>
	bool isRandom = false;
	int scoreRandom = 0;
	static Dictionary<string,int> gl;
	static Dictionary<string,int> gm;
	/// <summary>
	/// 1-based number of the next level to start.
	/// </summary>
	int countLevel = 1;
	void Start ()
	{ 
		enemyPoolLevels = new EnemyPoolLevel[enemyCatorgaryLevels.Length];
		for (int i=0;i<enemyCatorgaryLevels.Length;i++) {
			EnemyCatorgaryLevel cl = enemyCatorgaryLevels [i];
			EnemyItem[] itemArrays = cl.enemyItems;
			EnemyPoolLevel ep = new EnemyPoolLevel ();
			for (int j=0; j<itemArrays.Length; j++) {
				// The j-th item's instances are placed at spawnPoints[j], so spawnPoints needs at
				// least as many entries as any level has items.
				GameObject[] enemies = InitEnemyForLevel (itemArrays [j], spawnPoints [j]);
				// Names must match exactly; an unmatched name still instantiates its enemies, but
				// they are stored nowhere.
				switch (itemArrays [j].NameEnemy) {
				
				case "Hellephant":
					ep.Hellphant = enemies; 
					break;
				
				case "ZomBear":
					ep.Zombear = enemies;
					break;
				
				case "Zombunny":
					ep.Zombunny = enemies;
					break;
				}
				
			}
			enemyPoolLevels [i] = ep; 
		}
		ActiveLevel ();
	}

	void Update ()
	{
		if (!isRandom) {
			isRandom = true;
			// Random.Range with ints excludes the upper bound, so level 2 needs a score from 300
			// to 499; countLevel 1 or above 10 keeps the previous threshold.
			switch (countLevel) {
			case 2:
				scoreRandom = Random.Range (300, 500);
				break;
			case 3:
				scoreRandom = Random.Range (1000, 1200);
				break;
			case 4:
				scoreRandom = Random.Range (1700, 2200);
				break;
			case 5:
				scoreRandom = Random.Range (3400, 3600);
				break;
			case 6:
				scoreRandom = Random.Range (4200, 4400);
				break;
			case 7:
				scoreRandom = Random.Range (4600, 5000);
				break;
			case 8:
				scoreRandom = Random.Range (5200, 5400);
				break;
			case 9:
				scoreRandom = Random.Range (6000, 6400);
				break;
			case 10:
				scoreRandom = Random.Range (7000, 7400);
				break;
				
			}
		} 

		// Runs every frame and does nothing until the score reaches scoreRandom.
		ActiveLevel ();
		if (playerHealth.currentHealth <= 0) {
			StopAllCoroutines ();
		}
	}
	/// <summary>
	/// Inits the enemy for level. instance for objects
	/// </summary>
	/// <returns>The enemy for level.</returns>
	/// <param name="item">Item.</param>
	GameObject[] InitEnemyForLevel (EnemyItem item, Transform spawnPoint)
	{
		GameObject[] gameobjects = new GameObject[item.SumEnemy];
		for (int i=0; i<item.SumEnemy; i++) {
			GameObject newEnemy = Instantiate (item.objectEnemy, spawnPoint.position, spawnPoint.rotation);
			newEnemy.SetActive (false);
			gameobjects [i] = newEnemy;
		}
		return gameobjects;
	}

	void ActiveLevel ()
	{
		// Example with three levels: countLevel 1 and threshold 0 start level 1 at once and
		// countLevel becomes 2; Update then draws, say, 420, and level 2 starts when the score
		// reaches 420.
		if (ScoreManager.score >= scoreRandom) {
			if (countLevel > enemyPoolLevels.Length) {
				return;
			}
			// Stops the previous level's spawners so only the new level's three coroutines run.
			StopAllCoroutines ();
			// Clamping and then incrementing leaves countLevel one past the last level, so the
			// check above makes every later call return.
			if (countLevel >= enemyPoolLevels.Length) {
				countLevel = enemyPoolLevels.Length;
			}
			EnemyPoolLevel ep = enemyPoolLevels [countLevel - 1];
			EnemyCatorgaryLevel cl = enemyCatorgaryLevels [countLevel - 1];
			EnemyItem[] itemArrays = cl.enemyItems;
			// Needs at least three items per level, ordered Hellephant, ZomBear, Zombunny to match
			// the pool fields.
			StartCoroutine (ActiveEnemys (ep.Hellphant, itemArrays [0].NameEnemy, itemArrays [0].timeForEachEnemy));
			StartCoroutine (ActiveEnemys (ep.Zombear, itemArrays [1].NameEnemy, itemArrays [1].timeForEachEnemy));
			StartCoroutine (ActiveEnemys (ep.Zombunny, itemArrays [2].NameEnemy, itemArrays [2].timeForEachEnemy));
			countLevel++;
			isRandom = false;
		}
		
	}

	IEnumerator ActiveEnemys (GameObject[] enemy, string nameCatorgaryEnemy, float timeRepeat)
	{
		// The first spawn comes only after one full interval.
		yield return new WaitForSeconds (timeRepeat);
		while (playerHealth.currentHealth > 0) {
			// Outside PLAY the timer keeps running, but nothing spawns.
			if (gameController.GetStatesGame () == GameStates.PLAY) {
				SpawnEnemy (enemy, nameCatorgaryEnemy);
			}
			yield return new WaitForSeconds (timeRepeat);
		}
	}
	
	
	void SpawnEnemy (GameObject[] enemys, string nameCatorgaryEnemy)
	{
		// At most one enemy spawns per call, the first inactive one; if all are active, the call
		// does nothing.
		for (int i=0; i<enemys.Length; i++) {
			GameObject enemy = enemys [i];
			if (!enemy.activeSelf) {
				Transform point = null;
				switch (nameCatorgaryEnemy) {
				
				case "Hellephant":
					point = spawnPoints [0];
					break;
				
				case "ZomBear":
					point = spawnPoints [1];
					break;
				
				case "Zombunny":
					point = spawnPoints [2];
					break;
				}
				// point stays null unless the name is one of the three handled cases.
				enemy.transform.position = point.position;
				enemy.transform.rotation = point.rotation;
				enemy.SetActive (true);
				// Health at or below zero marks a pooled enemy that died or was reset; its health
				// is restored and its NavMeshAgent re-enabled before reuse.
				if (enemy.GetComponent<EnemyHealth_1> ().currentHealth <= 0) {
					enemy.GetComponent<EnemyHealth_1> ().Reset ();
					enemy.GetComponent<NavMeshAgent> ().enabled = true;
				}
				break;
			} 
		}
	}
	/// <summary>
	/// Reset the level and all enemys when start game again
	/// reactive all height = 0 
	/// </summary>
	public void ResetAllEnemy ()
	{ 
		// The particle effect is skipped on the first call, while Config.countStart is still zero.
		if (Config.countStart != 0) {
			core.Play ();
		}
		Config.countStart++;
		for (int i=0; i<enemyPoolLevels.Length; i++) {
			EnemyPoolLevel ep = enemyPoolLevels [i];
			for (int j=0; j<ep.Hellphant.Length; j++) {
				// Zero health makes SpawnEnemy reset this enemy when it is next reused.
				ep.Hellphant [j].GetComponent<EnemyHealth_1> ().currentHealth = 0;
				ep.Hellphant [j].SetActive (false);
			}
			for (int j=0; j<ep.Zombear.Length; j++) {
				ep.Zombear [j].GetComponent<EnemyHealth_1> ().currentHealth = 0;
				ep.Zombear [j].SetActive (false);
			}
			for (int j=0; j<ep.Zombunny.Length; j++) {
				ep.Zombunny [j].GetComponent<EnemyHealth_1> ().currentHealth = 0;
				ep.Zombunny [j].SetActive (false);
			}
		}
		countLevel = 1;
		isRandom = false;
		scoreRandom = 0;
		// With scoreRandom back at zero, this restarts level 1 at once for any non-negative score.
		ActiveLevel ();

	}
}
