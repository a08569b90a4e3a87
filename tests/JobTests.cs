/*
 * Each test loads a scene through Play.Load, which sets the CurrentLevel and Score prefs, seeds
 * Random with 1 and captures console output. It then advances time with Play.Wait or Play.Until.
 * Assertions read live objects by name, the LevelManager and EnemiesSpawner instances,
 * PlayerPrefs, and the "sound X" lines the game prints, which Play.Sounds counts. Engine state is
 * static, so each test starts with a Load and clears any flag it sets.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One test for each job of the game, through the Player's scenes.
public class JobTests
{
    /// <summary>
    /// The number of children under the health bar stands for the hearts left.
    /// </summary>
    static Transform Hearts
    {
        get { return LevelManager.Instance.HealthBar.transform; }
    }

    /// <summary>
    /// Enemies come in GetComponentsInChildren order under the spawner, so index 0 is the earliest
    /// one still alive. An index past the live count throws.
    /// </summary>
    static Transform Enemy(int index)
    {
        return EnemiesSpawner.Instance.GetComponentsInChildren<EnemyController>()[index].transform;
    }

    /// <summary>
    /// Play.One fails the test unless exactly one active object has this name.
    /// </summary>
    static float Y(string name)
    {
        return Play.One(name).transform.position.y;
    }

    /// <summary>
    /// Loading the menu with level 1 and score 50 must zero both prefs and turn Music back to "On".
    /// Presses within 0.1s must not leave the menu.
    /// </summary>
    [Fact]
    public void MenuResetsProgressIgnoresPressesAndItsButtonsLoadOrQuit()
    {
        PlayerPrefs.SetString("Music", "Off");
        Play.Load("Menu", level: 1, score: 50);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
        Assert.Equal("On", PlayerPrefs.GetString("Music"));
        Engine.Press(KeyCode.Space);
        Engine.Press(KeyCode.Mouse0);
        Play.Wait(0.1f);
        Assert.Equal("Menu", Play.Scene);
        Program.Call("MenuManager.ExitGame");
        Assert.True(Engine.QuitRequested);
        // QuitRequested is static, so it is cleared here; otherwise it would carry into later
        // tests.
        Engine.QuitRequested = false;
        Program.Call("MenuManager.LoadLevel", "GameOver");
        // LoadScene only records the pending scene, which is applied at the start of the next
        // frame, so the name changes only after a wait.
        Play.Wait(0.02f);
        Assert.Equal("GameOver", Play.Scene);
        Play.Load("Menu");
        Program.Call("MenuManager.GoToNextScene");
        Play.Wait(0.02f);
        Assert.Equal("Main", Play.Scene);
    }

    /// <summary>
    /// Ten rings rest at y -2.2, about 0.569 apart: (1.674 + 3.444) / 9. A press lifts ring 1 by
    /// about 0.5 within 0.02s while ring 5 still rests. By 0.42s the raise has reached ring 5, and
    /// ring 1 is back down.
    /// </summary>
    [Fact]
    public void MenuPressSendsAPulseAlongTheRings()
    {
        Play.Load("Menu");
        var rings = Play.All("Ring(Clone)");
        Assert.Equal(10, rings.Count);
        Assert.Equal(-3.444f, rings[0].transform.position.x, 2);
        Assert.Equal(1.674f, rings[9].transform.position.x, 2);
        Assert.All(rings, r => Assert.Equal(-2.2f, r.transform.position.y, 3));
        Engine.Press(KeyCode.Space);
        Play.Wait(0.02f);
        Assert.Equal(-1.7f, rings[1].transform.position.y, 1);
        Assert.Equal(-2.2f, rings[5].transform.position.y, 3);
        Play.Wait(0.4f);
        Assert.Equal(-1.7f, rings[5].transform.position.y, 1);
        Assert.Equal(-2.2f, rings[1].transform.position.y, 3);
    }

    /// <summary>
    /// One AudioSource plays, at volume 0.3, and one track start is printed. The button shows
    /// MusicOff while music is on. PlayControl flips both the Music pref and that track's volume.
    /// </summary>
    [Fact]
    public void MusicPlaysOneTrackFollowsItWithAnotherAndTheButtonFlipsIt()
    {
        Play.Load("Menu");
        var tracks = Object.FindObjectOfType<MusicPlayer>().GetComponents<AudioSource>();
        var playing = Assert.Single(tracks, t => t.isPlaying);
        Assert.Equal(0.3f, playing.volume);
        Assert.Equal(1, Play.Sounds("Track1") + Play.Sounds("Track2"));
        Assert.Equal("MusicOff", Play.One("MusicButton").GetComponent<Image>().sprite.name);
        Program.Call("MusicPlayer.PlayControl");
        Play.Wait(0.02f);
        Assert.Equal("Off", PlayerPrefs.GetString("Music"));
        Assert.Equal(0f, playing.volume);
        Assert.Equal("MusicOn", Play.One("MusicButton").GetComponent<Image>().sprite.name);
        Program.Call("MusicPlayer.PlayControl");
        Play.Wait(0.02f);
        Assert.Equal("On", PlayerPrefs.GetString("Music"));
        Assert.Equal(0.3f, playing.volume);
        for (int i = 0; i < 6; i++)
        {
            // A toggle while a track plays keeps that one track and sets its volume.
            Program.Call("MusicPlayer.PlayControl");
            Play.Wait(0.02f);
            Assert.Equal(PlayerPrefs.GetString("Music") == "On" ? 0.3f : 0f, Assert.Single(tracks, t => t.isPlaying).volume);
        }
        // After 3.5s a further track start has been printed and a track still plays.
        var started = Play.Sounds("Track1") + Play.Sounds("Track2");
        Play.Wait(3.5f);
        Assert.True(Play.Sounds("Track1") + Play.Sounds("Track2") > started);
        Assert.Contains(tracks, t => t.isPlaying);
    }

    /// <summary>
    /// CurrentLevel 1 shows as "Level 2". Hearts appear one at a time: none at load, one by 0.22s,
    /// three by 0.62s. By 5.02s a powerup hangs between y 2.9 and 3.
    /// </summary>
    [Fact]
    public void LevelShowsItsNumberAndScoreThenHeartsOneByOneAndPowerups()
    {
        Play.Load("Main", level: 1, score: 7);
        Assert.Equal("Level 2", LevelManager.Instance.LevelText.text);
        Assert.Equal("Score: 7", LevelManager.Instance.ScoreText.text);
        Assert.Equal(0, Hearts.childCount);
        Play.Wait(0.22f);
        Assert.Equal(1, Hearts.childCount);
        Play.Wait(0.4f);
        Assert.Equal(3, Hearts.childCount);
        Assert.Empty(Play.All("Powerup(Clone)"));
        Play.Wait(4.4f);
        Assert.InRange(Y("Powerup(Clone)"), 2.9f, 3f);
    }

    /// <summary>
    /// The first enemy is present at load, at y about 3, with one Charge sound. A Ghost appears by
    /// 0.82s at y 2.25. By 2.02s the second enemy stands at the ghost's x, and the Charge count is
    /// still 1.
    /// </summary>
    [Fact]
    public void EnemiesSpawnOnScheduleWithAGhostBeforeAndTheirBattleCry()
    {
        Play.Load("Main");
        var first = Enemy(0);
        Assert.Contains(first.name, new[] { "Blob(Clone)", "Spiky(Clone)" });
        Assert.Equal(3f, first.position.y, 1);
        Assert.Equal(1, Play.Sounds("Charge"));
        Assert.Empty(Play.All("Ghost(Clone)"));
        Play.Wait(0.82f);
        var ghost = Play.One("Ghost(Clone)").transform.position;
        Assert.Equal(2.25f, ghost.y, 2);
        Play.Wait(1.16f);
        Assert.Single(EnemiesSpawner.Instance.GetComponentsInChildren<EnemyController>());
        Play.Wait(0.04f);
        Assert.Equal(ghost.x, Enemy(1).position.x, 3);
        Assert.Equal(1, Play.Sounds("Charge"));
    }

    /// <summary>
    /// Ring 0 is lifted to y -1 and the first enemy is placed on it. That hit scores 10 in both the
    /// text and the pref, leaves one EnemyDeath effect and costs no heart.
    /// </summary>
    [Fact]
    public void EnemyHitHighScoresHitLowCostsAHeartAndBelowTheFloorGoesQuietly()
    {
        Play.Load("Main");
        Play.Wait(2.02f);
        var rings = Play.All("Ring(Clone)");
        rings[0].GetComponent<Rigidbody2D>().position = new Vector2(rings[0].transform.position.x, -1);
        var high = Enemy(0).gameObject;
        high.transform.position = rings[0].transform.position;
        Play.Wait(0.02f);
        Assert.True(high == null);
        Assert.Equal("Score: 10", LevelManager.Instance.ScoreText.text);
        Assert.Equal(10, PlayerPrefs.GetInt("Score"));
        Assert.Single(Play.All("EnemyDeath(Clone)"));
        Assert.Equal(3, Hearts.childCount);

        // With the first enemy destroyed, Enemy(0) is the second one. On ring 10 it costs a heart,
        // plays Awa, spawns one Explosion and shows AngryHead for under a second.
        Enemy(0).position = rings[10].transform.position;
        Play.Wait(0.02f);
        Assert.Equal(1, Play.Sounds("Awa"));
        Assert.Single(Play.All("Explosion(Clone)"));
        Assert.Equal(2, Hearts.childCount);
        Assert.Equal("AngryHead", Play.One("Head(Clone)").GetComponent<SpriteRenderer>().sprite.name);
        Play.Wait(1f);
        Assert.Equal("Head", Play.One("Head(Clone)").GetComponent<SpriteRenderer>().sprite.name);

        // An enemy made at y -2.4 is gone within 1s and changes neither the score nor the hearts.
        var low = Object.Instantiate(LevelManager.Instance.Enemies[0].Enemies[0], new Vector3(4, -2.4f, 0), Quaternion.identity, EnemiesSpawner.Instance.transform);
        Play.Wait(1f);
        Assert.True(low == null);
        Assert.Equal("Score: 10", LevelManager.Instance.ScoreText.text);
        Assert.Equal(2, Hearts.childCount);
    }

    /// <summary>
    /// The 0.7s wait lets all three hearts appear first. Losing them leads to GameOver, plays Nooo
    /// once and zeroes both prefs.
    /// </summary>
    [Fact]
    public void LosingTheLastHeartEndsInGameOverWhichWaitsASecondForAPress()
    {
        Play.Load("Main", level: 1, score: 30);
        Play.Wait(0.7f);
        for (int i = 0; i < 3; i++)
        {
            LevelManager.Instance.LoseHeart();
        }
        Play.Wait(0.02f);
        Assert.Equal("GameOver", Play.Scene);
        Assert.Equal(1, Play.Sounds("Nooo"));
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
        // A press within the first second is ignored. A later press returns to Menu within 0.04s.
        Engine.Press(KeyCode.Space);
        Play.Wait(1f);
        Assert.Equal("GameOver", Play.Scene);
        Engine.Press(KeyCode.Mouse0);
        Play.Wait(0.04f);
        Assert.Equal("Menu", Play.Scene);
    }

    /// <summary>
    /// Until runs at most 3000 frames. When the panel shows, the spawner is empty, more than 3s
    /// have passed and CurrentLevel is already 1.
    /// </summary>
    [Fact]
    public void ClearedLevelShowsThePanelOnceThenLoadsTheNextLevelKeepingTheScore()
    {
        Play.Load("Main", score: 40);
        var panel = LevelManager.Instance.LevelCompletePanel;
        Play.Until(() => panel.activeSelf);
        Assert.True(panel.activeSelf);
        Assert.Equal(0, EnemiesSpawner.Instance.transform.childCount);
        Assert.True(Time.timeSinceLevelLoad > 3);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        // LevelComplete sounds once and CurrentLevel does not advance twice. About 2.1s after the
        // panel shows, the next level loads with the score of 40 kept.
        Play.Wait(1.9f);
        Assert.Equal(1, Play.Sounds("LevelComplete"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Play.Wait(0.2f);
        Assert.Equal("Level 2", LevelManager.Instance.LevelText.text);
        Assert.Equal("Score: 40", LevelManager.Instance.ScoreText.text);
    }

    /// <summary>
    /// A heart is lost first so the powerup's heart can show. On ring 0 the powerup is destroyed,
    /// the bar is back to 3 and one EnemyDeath effect appears.
    /// </summary>
    [Fact]
    public void PowerupTouchedByTheWormAddsAHeart()
    {
        var powerup = Play.PowerupOverQuietLevel();
        LevelManager.Instance.LoseHeart();
        powerup.transform.position = Play.All("Ring(Clone)")[0].transform.position;
        Play.Wait(0.04f);
        Assert.Equal(3, Hearts.childCount);
        Assert.True(powerup == null);
        Assert.Single(Play.All("EnemyDeath(Clone)"));
    }

    /// <summary>
    /// Main has 15 rings and one Tail, and exactly one ring shows SelectedRing. After 1s the
    /// highlight is five rings on, wrapping past 14: 12 becomes 2. The head sits 0.2 to the right
    /// of ring 14.
    /// </summary>
    [Fact]
    public void WormRingsFollowEachOtherAndAReleaseThrowsTheRingPastTheHighlight()
    {
        Play.Load("Main");
        var rings = Play.All("Ring(Clone)");
        Assert.Equal(15, rings.Count);
        Play.One("Tail(Clone)");
        Func<int> highlighted = () => rings.FindIndex(r => r.GetComponent<SpriteRenderer>().sprite.name == "SelectedRing");
        Assert.Single(rings, r => r.GetComponent<SpriteRenderer>().sprite.name == "SelectedRing");
        var before = highlighted();
        Play.Wait(1f);
        Assert.Equal((before + 5) % 15, highlighted());
        Assert.Equal(rings[14].transform.position.x + 0.2f, Play.One("Head(Clone)").transform.position.x, 3);
        Play.AssertThrow(rings, highlighted);
    }

    /// <summary>
    /// Printed integers over 1s span -45 to 45. The angle is in degrees, and the projectile moves
    /// at 20 along (-sin, cos), so 0 is straight up and 30 gives about (-10, 17.32).
    /// </summary>
    [Fact]
    public void FireModeSwingsTheGunAndShootsAlongItsAngle()
    {
        Play.Load("Main", "fire");
        var gun = Play.One("Gun(Clone)").transform;
        Assert.Equal(new Vector2(0, -2.5f), (Vector2)gun.position);
        Assert.Equal(0.5f, gun.localScale.x);
        Play.Wait(1f);
        var angles = Play.Lines().Where(l => int.TryParse(l, out _)).Select(int.Parse).ToList();
        Assert.Equal(-45, angles.Min());
        Assert.Equal(45, angles.Max());
        var angle = WormController.Instance.CurrentAngle * Math.PI / 180;
        Engine.Press(KeyCode.Mouse0);
        Play.Wait(0.02f);
        var velocity = Play.One("Projectile(Clone)").GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(-20 * Math.Sin(angle), velocity.x, 2);
        Assert.Equal(20 * Math.Cos(angle), velocity.y, 2);
    }

    /// <summary>
    /// The second worm marks its launch ring with a tint instead of a sprite, and its head sits 1
    /// above ring 14.
    /// </summary>
    [Fact]
    public void SecondWormTintsItsLaunchRingAndThrowsIt()
    {
        Play.Load("Main", "worm2");
        var worm = Object.FindObjectOfType<WormController2>();
        var rings = Play.All("Ring(Clone)");
        Func<int> highlighted = () => rings.FindIndex(r => r.GetComponent<SpriteRenderer>().color.Equals(worm.LuncableRingColor));
        Assert.Single(rings, r => r.GetComponent<SpriteRenderer>().color.Equals(worm.LuncableRingColor));
        Assert.Equal(rings[14].transform.position.y + 1, Play.One("Head(Clone)").transform.position.y, 3);
        Play.Wait(1f);
        Play.AssertThrow(rings, highlighted);
    }

    /// <summary>
    /// Tiles are 8.38 wide and start at -4.19, 4.19 and 12.57. Tile 0 moves 0.2 left in 1s. At
    /// speed 10 for 0.86s it moves 8.6 more, to about -12.99, so a position beyond 11.73 means it
    /// was moved round to the right.
    /// </summary>
    [Fact]
    public void BackgroundTilesScrollLeftAndWrapAround()
    {
        Play.Load("Menu");
        var tiles = Play.All("Tile");
        var width = 8.4f - 0.02f;
        Assert.Equal(-width / 2, tiles[0].transform.position.x, 1);
        Assert.Equal(width / 2, tiles[1].transform.position.x, 1);
        Assert.Equal(width * 1.5f, tiles[2].transform.position.x, 1);
        var start = tiles[0].transform.position.x;
        Play.Wait(1f);
        Assert.Equal(start - 0.2f, tiles[0].transform.position.x, 3);
        Object.FindObjectOfType<ScrollingBackground>().ScrollSpeed = 10;
        Play.Wait(0.86f);
        Assert.True(tiles[0].transform.position.x > width * 1.4f);
    }

    /// <summary>
    /// Right after touching the PushZone, the body's velocity is exactly (0, -1.2), with no
    /// sideways motion left.
    /// </summary>
    [Fact]
    public void PushZoneSendsABodyDown()
    {
        Play.Load("Main");
        Enemy(0).position = Play.One("PushZone").transform.position;
        Play.Wait(0.02f);
        var velocity = Enemy(0).GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(0f, velocity.x);
        Assert.Equal(-1.2f, velocity.y, 3);
    }

    /// <summary>
    /// The explosion is still active at 0.9s and inactive by 1.6s, but the object is not destroyed.
    /// </summary>
    [Fact]
    public void ExplosionDeactivatesWhenItsParticlesAreDone()
    {
        Play.Load("Main");
        var explosion = Object.Instantiate(LevelManager.Instance.ExplosionPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        Play.Wait(0.9f);
        Assert.True(explosion.activeSelf);
        Play.Wait(0.7f);
        Assert.False(explosion.activeSelf);
        Assert.False(explosion == null);
    }

    /// <summary>
    /// The effect is alive at 0.98s and destroyed by 1.02s.
    /// </summary>
    [Fact]
    public void ShortLivedEffectGoesAfterItsSeconds()
    {
        Play.Load("Main");
        var effect = Object.Instantiate(LevelManager.Instance.EnemyDeathPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        Play.Wait(0.98f);
        Assert.False(effect == null);
        Play.Wait(0.04f);
        Assert.True(effect == null);
    }
}
