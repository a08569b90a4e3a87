/*
 * Checks the rules the game's jobs rest on, each test after its own Play.Load: spawn times, the
 * level wrap, powerups on a full bar or left untouched, the menu ignoring presses mid-pulse, and a
 * low hit that splits an enemy.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The rules and edge cases the jobs rest on.
public class RuleTests
{
    /// <summary>
    /// Level 1 yields two spawns, at 0s and 2s. The first is a Giant with the battle cry Roar.
    /// </summary>
    [Fact]
    public void SpawnTimesAddUpAcrossWavesFromTheLevelsGroups()
    {
        Play.Load("Main", level: 1);
        var spawns = LevelManager.Instance.GetLevelEnemies(1);
        Assert.Equal(new[] { 0f, 2f }, spawns.Select(s => s.SpawnAfter));
        Assert.Equal(new[] { "Giant", "Roar" }, new[] { spawns[0].Enemy.name, spawns[0].BattleCry.name });
    }

    /// <summary>
    /// Completing level 1 sets CurrentLevel to 0, and after the reload the text reads "Level 1".
    /// </summary>
    [Fact]
    public void LastLevelCompletedWrapsToTheFirst()
    {
        Play.Load("Main", level: 1);
        LevelManager.Instance.LevelComplete();
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
        Play.Wait(2.04f);
        Assert.Equal("Level 1", LevelManager.Instance.LevelText.text);
    }

    /// <summary>
    /// With a full bar the touched powerup is still destroyed but adds no heart. The next powerup
    /// is alive when it drops below y 0.6 and is gone 0.2s later.
    /// </summary>
    [Fact]
    public void PowerupWithAFullBarAddsNothingAndAnUntouchedOneGoesAboveTheFloor()
    {
        var first = Play.PowerupOverQuietLevel();
        Assert.Equal(3, LevelManager.Instance.HealthBar.transform.childCount);
        first.transform.position = Play.All("Ring(Clone)")[0].transform.position;
        Play.Wait(0.04f);
        Assert.True(first == null);
        Assert.Equal(3, LevelManager.Instance.HealthBar.transform.childCount);
        Play.Wait(5f);
        var second = Object.FindObjectOfType<PowerupController>().gameObject;
        Play.Until(() => second == null || second.transform.position.y < 0.6f);
        Assert.False(second == null);
        Play.Wait(0.2f);
        Assert.True(second == null);
    }

    /// <summary>
    /// The press at 0.1s finds ring 1 raised and has no effect: at 0.14s the ring is back at -2.2
    /// and stays there. A press after the pulse has passed lifts it again.
    /// </summary>
    [Fact]
    public void MenuWaveIgnoresAPressWhileItsPulseIsRaised()
    {
        Play.Load("Menu");
        var ring = Play.All("Ring(Clone)")[1].transform;
        Engine.Press(KeyCode.Space);
        Play.Wait(0.1f);
        Engine.Press(KeyCode.Space);
        Play.Wait(0.04f);
        Assert.Equal(-2.2f, ring.position.y, 3);
        Play.Wait(0.2f);
        Engine.Press(KeyCode.Space);
        Play.Wait(0.04f);
        Assert.True(ring.position.y > -2.1f);
    }

    /// <summary>
    /// A Giant on ring 10 costs a heart and leaves one Shard under the spawner, about 1 above the
    /// giant's y and moving up at 10.
    /// </summary>
    [Fact]
    public void LowHitOnAnEnemyWithPartsCostsAHeartAndSplitsIt()
    {
        Play.Load("Main", level: 1);
        Play.Wait(0.7f);
        var giant = EnemiesSpawner.Instance.GetComponentsInChildren<EnemyController>()[0].transform;
        Assert.Equal("Giant(Clone)", giant.name);
        giant.position = Play.All("Ring(Clone)")[10].transform.position;
        var y = giant.position.y;
        Play.Wait(0.02f);
        Assert.Equal(2, LevelManager.Instance.HealthBar.transform.childCount);
        var shard = Play.One("Shard(Clone)");
        Assert.Equal(EnemiesSpawner.Instance.transform, shard.transform.parent);
        Assert.Equal(y + 1, shard.transform.position.y, 1);
        Assert.Equal(10f, shard.GetComponent<Rigidbody2D>().velocity.y);
    }
}
