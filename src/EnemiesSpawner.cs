/*
 * Schedules one level's enemies from LevelManager's timed list, each preceded by a ghost at the
 * same x, and reports level completion once spawning is over and none of its spawned children
 * remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemiesSpawner : Simpleton<EnemiesSpawner>
{
    public int Level;
    List<EnemySpawn> enemies;
    List<Vector3> enemyPositions;
    int spawnedEnemies;
    int spawnedGhosts;
    float timeOfLastSpawn;

    public void Start()
    {
        enemies = LevelManager.Instance.GetLevelEnemies(Level);
        enemyPositions = new List<Vector3>();
        // Taken as the end of spawning, so the list must be non-empty and ordered by SpawnAfter.
        timeOfLastSpawn = enemies[enemies.Count-1].SpawnAfter;

        foreach (var enemySpawn in enemies)
        {
            Invoke("SpawnEnemy", enemySpawn.SpawnAfter);
            // The ghost leads its enemy by 1.2 seconds, clamped at zero: SpawnAfter 3 gives 1.8
            // and SpawnAfter 0.5 gives 0.
            Invoke("SpawnGhost", Mathf.Max(0f, enemySpawn.SpawnAfter - 1.2f));
            enemyPositions.Add(Camera.main.ViewportToWorldPoint(new Vector3(Random.Range(0.1f, 0.7f),1.1f,10)));
        }
    }

    public void Update()
    {
        if(Time.timeSinceLevelLoad > timeOfLastSpawn+1f && transform.childCount == 0)
        {
            LevelManager.Instance.LevelComplete();
        }
    }

    void SpawnEnemy()
    {
        // Invokes fire in time order, so a running counter picks the matching entry and its
        // precomputed position.
        var enemySpawn = enemies[spawnedEnemies];
        var newEnemy = Instantiate(enemySpawn.Enemy, enemyPositions[spawnedEnemies], transform.rotation, transform);
        newEnemy.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f,0.3f),0));
        newEnemy.transform.rotation = Quaternion.AngleAxis(Random.Range(-30,30), Vector3.forward);
        if (enemySpawn.BattleCry != null)
        {
            AudioSource.PlayClipAtPoint(enemySpawn.BattleCry, transform.position);
        }
        spawnedEnemies++;
    }
    void SpawnGhost()
    {
        var ghostPosition = new Vector2(enemyPositions[spawnedGhosts].x, 0.75f * enemyPositions[spawnedGhosts].y);
        spawnedGhosts++;
        // The counter is already incremented here, so the first ghost is never created.
        if (spawnedGhosts > 1)
        {
            Instantiate(LevelManager.Instance.GhostPrefab, ghostPosition, transform.rotation, transform);
        }
    }
}
