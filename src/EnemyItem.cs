using UnityEngine;

/// <summary>
/// One enemy kind of a level: SumEnemy copies of objectEnemy, one activated every
/// timeForEachEnemy seconds.
/// </summary>
[System.Serializable]
public class EnemyItem
{
	public string NameEnemy;
	public GameObject objectEnemy;
	public int SumEnemy;
	public float timeForEachEnemy;
}
