/*
 * Spawns enemies over time at random spawn points, using two coroutines that Start launches
 * together. Spawn uses short random delays and enemyPrefabs. Spawn2 uses long delays and
 * enemyPrefabs2. Both loops write the shared spawnpoint and lastspawnpoint, so a point chosen by
 * either loop limits the next choice made by both. Once Spawn has made amountEnemies spawns, it
 * loads the "gameover" scene.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class spawn : MonoBehaviour
{
	[NonSerialized]
	public static bool levelup;
	public Transform[] spawnPoints;
	public GameObject[] enemyPrefabs;
	public GameObject[] enemyPrefabs2;
	public int amountEnemies = 20;
	public float yieldTimeMin = (float)(2);
	public float yieldTimeMax = (float)(5);
	public float yieldTimeMin2 = (float)(40);
	public float yieldTimeMax2 = (float)(90);
	public int enemylength;
	public float objminspeed = (float)(8);
	public float objmaxspeed = (float)(10);
	public float objminidletime = (float)(4);
	public float objmaxidletime = (float)(5);
	public string levelname = (string)(" ");
	public int lastspawnpoint;
	public int spawnpoint;

	public virtual void Start()
	{
		// Both coroutines run at the same time, so their spawns interleave rather than happening
		// one after the other.
		StartCoroutine_Auto(Spawn());
		StartCoroutine_Auto(Spawn2());
	}

	public virtual IEnumerator Spawn()
	{
		for (int i = 0; i < amountEnemies; i++)
		{
			// The float form of Random.Range includes both ends, so the default wait is anywhere
			// from 2 to 5 seconds.
			yield return new WaitForSeconds(UnityEngine.Random.Range(yieldTimeMin, yieldTimeMax));
			spawnpoint = UnityEngine.Random.Range(0, spawnPoints.Length);
			// Rerolls until the point is not the last one, its neighbours, or last+2; for example,
			// last=3 rules out points 2, 3, 4 and 5.
			while (spawnpoint == lastspawnpoint || spawnpoint == lastspawnpoint + 1 || spawnpoint == lastspawnpoint - 1 || spawnpoint == lastspawnpoint + 2)
			{
				spawnpoint = UnityEngine.Random.Range(0, spawnPoints.Length);
			}
			// The integer form of Random.Range excludes its upper bound, so the index falls in
			// [enemylength, Length-1]; with enemylength=0, every prefab can be picked.
			GameObject go = enemyPrefabs[UnityEngine.Random.Range(enemylength, enemyPrefabs.Length)];
			string obj = go.GetComponent(go.name).ToString();
			Transform transform = spawnPoints[spawnpoint];
			lastspawnpoint = spawnpoint;
			Instantiate(go, transform.position, transform.rotation);
		}
		// This runs after the last spawn, not after the enemies are gone.
		Application.LoadLevel("gameover");
		yield return null;
	}

	public virtual IEnumerator Spawn2()
	{
		for (int i = 0; i < amountEnemies; i++)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(yieldTimeMin2, yieldTimeMax2));
			spawnpoint = UnityEngine.Random.Range(0, spawnPoints.Length);
			while (spawnpoint == lastspawnpoint || spawnpoint == lastspawnpoint + 1 || spawnpoint == lastspawnpoint - 1 || spawnpoint == lastspawnpoint + 2)
			{
				spawnpoint = UnityEngine.Random.Range(0, spawnPoints.Length);
			}
			GameObject original = enemyPrefabs2[UnityEngine.Random.Range(enemylength, enemyPrefabs2.Length)];
			Transform transform = spawnPoints[spawnpoint];
			lastspawnpoint = spawnpoint;
			Instantiate(original, transform.position, transform.rotation);
		}
		yield return null;
	}

	public virtual void Main()
	{
	}
}
