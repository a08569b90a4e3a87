/*
 * Holds one play scene's shared state and transitions: heart icons in the health bar, score and
 * level labels, periodic powerup drops, level and wave data, and the move to the next level or to
 * game over. Level index and score live in PlayerPrefs under CurrentLevel and Score, so they
 * survive the scene loads these transitions trigger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelManager : Simpleton<LevelManager>
{
    public GameObject ExplosionPrefab;
    public GameObject EnemyDeathPrefab;
    public GameObject GhostPrefab;
    public List<EnemyGroup> Enemies;
    public GameObject Floor;
    public GameObject LevelCompletePanel;
    bool levelCompleteWasCalled;
    public AudioClip LevelCompleteSound;
    public AudioClip Awa;
    public int InitialHearts;
    public GameObject HealthBar;
    public GameObject HeartPrefab;
    List<GameObject> hearts;
    public Text LevelText;
    public Text ScoreText;
    public GameObject PowerupPrefab;
    public int PowerupEvery;

    public List<Level> Levels;

    public void Awake()
    {
        InitializeHearts();
        LevelText.text = "Level " + (PlayerPrefs.GetInt("CurrentLevel") + 1);
        ScoreText.text = "Score: " + PlayerPrefs.GetInt("Score");
        // First drop comes after PowerupEvery seconds, then one every PowerupEvery seconds.
        InvokeRepeating("DropPowerup", PowerupEvery, PowerupEvery);

    }

    void InitializeHearts()
    {
        hearts = new List<GameObject>();
        for (int i = 0; i < InitialHearts; i++)
        {
            Invoke("InstantiateHeart", 0.2f*(i+1));

        }
    }
    public void InstantiateHeart()
    {
        // Also called by powerup pickups, so hearts never exceed InitialHearts and a pickup at
        // full health adds nothing.
        if (hearts.Count < InitialHearts)
        {
            var heart = Instantiate(HeartPrefab, HealthBar.transform, false);
            hearts.Add(heart);
        }
    }

    void DropPowerup()
    {
        Instantiate(PowerupPrefab, Camera.main.ViewportToWorldPoint(new Vector3(UnityEngine.Random.Range(0.1f, 0.7f), 1.1f, 10)), transform.rotation);
    }

    public void LoseHeart()
    {
        // Removes the oldest heart; at least one must be in the list.
        Destroy(hearts[0]);
        hearts.RemoveAt(0);
        if (hearts.Count == 0)
        {
            GameOver();
        }
    }
    /// <summary>
    /// Flattens the level's waves into one timed list: each wave adds Count spawns of a random
    /// prefab from its group, one every SpawnEvery seconds, continuing from where the last wave
    /// stopped. Waves of 2 every 1.5 then 1 every 3 give times 0, 1.5 and 3.
    /// </summary>
    public List<EnemySpawn> GetLevelEnemies(int levelIndex)
    {
        var enemiesSpawns = new List<EnemySpawn>();
        float currentSpawnTime = 0;
        // Waves come from the stored CurrentLevel, 0 when unset.
        foreach (var wave in Levels[PlayerPrefs.GetInt("CurrentLevel", 0)].Waves)
        {
            var group = Enemies[wave.EnemyIndex];
            for (int i = 0; i < wave.Count; i++)
            {
                var enemy = group.Enemies[UnityEngine.Random.Range(0, group.Enemies.Count)];
                enemiesSpawns.Add(new EnemySpawn(enemy, wave.BattleCry, currentSpawnTime) );
                currentSpawnTime += wave.SpawnEvery;
            }
        }
        return enemiesSpawns;
    }

    void GameOver(){
        SceneManager.LoadScene("GameOver");
    }

    public void LevelComplete()
    {
        // The spawner calls this every frame once its level is done, so only the first call acts.
        if (levelCompleteWasCalled)
        {
            return;
        }
        levelCompleteWasCalled = true;
        // Wraps after the last level: with 3 levels, index 2 becomes 0.
        PlayerPrefs.SetInt("CurrentLevel", (PlayerPrefs.GetInt("CurrentLevel") + 1) % Levels.Count);
        LevelCompletePanel.SetActive(true);
        AudioSource.PlayClipAtPoint(LevelCompleteSound, transform.position);
        Invoke("GoToNextLevel", 2f);

    }
    void GoToNextLevel()
    {
        SceneManager.LoadScene("Main");

    }

    public void AddScore(int points)
    {
        // The total is kept in PlayerPrefs so it carries across levels.
        int score = PlayerPrefs.GetInt("Score");
        int newscore = score + points;
        ScoreText.text = "Score: " + newscore;
        PlayerPrefs.SetInt("Score", newscore);
    }
}

/// <summary>
/// A named pool of interchangeable enemy prefabs; a wave refers to it by its index in Enemies.
/// </summary>
[Serializable]
public class EnemyGroup
{
    public string Name;
    public List<GameObject> Enemies;

    public EnemyGroup(string name, List<GameObject> enemies)
    {
        Name = name;
        Enemies = enemies;
    }
}
[Serializable]
public class Level
{
    public List<Wave> Waves;
    public Level(List<Wave> waves)
    {
        Waves = waves;
    }
}

/// <summary>
/// Count enemies from one group, spaced SpawnEvery seconds, sharing one battle cry.
/// </summary>
[Serializable]
public class Wave
{
    public string Name;
    public int EnemyIndex;
    public int Count;
    public float SpawnEvery;
    public AudioClip BattleCry;
    public Wave(string name, int enemyIndex, int count, float spawnEvery, AudioClip battleCry)
    {
        this.Name = name;
        this.EnemyIndex = enemyIndex;
        this.Count = count;
        this.SpawnEvery = spawnEvery;
        this.BattleCry = battleCry;

    }
}

/// <summary>
/// One scheduled enemy: its prefab, an optional cry and its delay in seconds.
/// </summary>
public class EnemySpawn
{

    public GameObject Enemy { get; private set; }
    public AudioClip BattleCry { get; private set; }
    public float SpawnAfter { get; private set; }

    public EnemySpawn(GameObject enemy, AudioClip battleCry, float spawnAfter)
    {
        this.Enemy = enemy;
        this.BattleCry = battleCry;
        this.SpawnAfter = spawnAfter;
    }
}
