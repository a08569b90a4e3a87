using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads a scene through the Player's scene code and plays it frame by frame as the Player does,
/// keeping what it prints.
/// </summary>
static class Play
{
    static StringWriter output = new StringWriter();

    public static void Load(string scene, string wormMode = "", int level = 0, int score = 0)
    {
        PlayerPrefs.SetInt("CurrentLevel", level);
        PlayerPrefs.SetInt("Score", score);
        UnityEngine.Random.InitState(1);
        output = new StringWriter();
        Console.SetOut(output);
        Scenes.Load(scene, wormMode);
    }

    public static void Wait(float seconds)
    {
        Program.Wait(seconds);
    }

    public static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 3000 && !condition(); i++)
        {
            Engine.Frame();
        }
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static string[] Lines()
    {
        return output.ToString().Split('\n').Select(l => l.Trim()).ToArray();
    }

    public static int Sounds(string name)
    {
        return Lines().Count(l => l == "sound " + name);
    }

    // Live objects of that name, parents before children.
    public static List<GameObject> All(string name)
    {
        var found = new List<GameObject>();
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Collect(root, name, found);
        }
        return found;
    }

    public static GameObject One(string name)
    {
        return Assert.Single(All(name));
    }

    // Loads level 1 with its enemies parked, floating beside the worm, until the first powerup drops.
    public static GameObject PowerupOverQuietLevel()
    {
        Play.Load("Main");
        for (int wave = 0; wave < 2; wave++)
        {
            var enemies = EnemiesSpawner.Instance.GetComponentsInChildren<Rigidbody2D>();
            for (int i = 0; i < enemies.Length; i++)
            {
                var enemy = enemies[i];
                enemy.position = new Vector2(4, 2 - i);
                enemy.velocity = new Vector2(0, 0);
                enemy.gravityScale = 0;
            }
            Play.Wait(2.02f);
        }
        Play.Wait(0.98f);
        return Object.FindObjectOfType<PowerupController>().gameObject;
    }

    // Press, hold, release: the ring three past the highlight is thrown up.
    public static void AssertThrow(List<GameObject> rings, Func<int> highlighted)
    {
        Engine.Press(KeyCode.Space);
        Play.Wait(0.2f);
        Engine.Release(KeyCode.Space);
        Play.Wait(0.02f);
        var thrown = rings[Math.Min(highlighted() + 3, 14)];
        var before = thrown.transform.position.y;
        Assert.True(thrown.GetComponent<Rigidbody2D>().velocity.y > 4);
        Play.Wait(0.1f);
        Assert.True(thrown.transform.position.y > before + 0.3f);
    }

    static void Collect(GameObject obj, string name, List<GameObject> found)
    {
        if (!obj.activeInHierarchy)
        {
            return;
        }
        if (obj.name == name)
        {
            found.Add(obj);
        }
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            Collect(obj.transform.GetChild(i).gameObject, name, found);
        }
    }
}
