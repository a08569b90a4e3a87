/*
 * Builds each scene from code whenever SceneManager reports it loaded: a camera, an inactive
 * holder for prefabs, then the scripts and prefabs that scene needs. Load records the worm mode,
 * hooks Build onto sceneLoaded once, requests the scene and runs one Frame so the build happens
 * before it returns. Menu and Main also get music and a three-tile scrolling background; any other
 * name is treated as GameOver and gets only its two managers. Prefabs live under the inactive
 * holder, so they get no Awake, Start or Update themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the engine's scene files would hold: the Menu, Main and GameOver scenes built from the
/// scripts, with blank sprites and silent clips. Prefabs are kept under an inactive object.
/// </summary>
public static class Scenes
{
    // "" for the ring worm, "fire" for its gun, "worm2" for WormController2.
    static string wormMode = "";
    /// <summary>
    /// Set once the hook is added, so repeated loads don't add Build again and build every scene
    /// twice.
    /// </summary>
    static bool listening;
    /// <summary>
    /// Reset by each Build, because a scene load removes every object, including the last holder.
    /// </summary>
    static Transform prefabs;

    public static void Load(string scene, string wormMode = "")
    {
        // Build reads this field later, also for loads not started through Load, so the mode of
        // the last Load call holds for them.
        Scenes.wormMode = wormMode;
        if (!listening)
        {
            SceneManager.sceneLoaded += Build;
            listening = true;
        }
        SceneManager.LoadScene(scene);
        // In this Frame the engine carries out a pending load, then wakes and starts the built
        // scripts, so the scene is live when Load returns.
        Engine.Frame();
    }

    static void Build(Scene scene)
    {
        Console.WriteLine("scene " + scene.name);
        var camera = Make("Main Camera", 0, 0).AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        camera.orthographicSize = 2.5f;
        // Half-height 2.5 at aspect 1.68 gives a view 8.4 wide and 5 tall round the origin, which
        // the 8.4 tiles, the floor at y -2.5 and the UI at x ±3.8 fit.
        camera.aspect = 1.68f;
        var holder = Make("Prefabs", 0, 0);
        holder.SetActive(false);
        prefabs = holder.transform;
        if (scene.name == "Menu")
        {
            Make("MenuManager", 0, 0).AddComponent<MenuManager>().NextScene = "Main";
            var wave = Make("Wave", 0, 0).AddComponent<WaveController>();
            wave.RingPrefab = Art("Ring", prefabs, 0.3f);
            wave.NumRings = 10;
            wave.TotalPoints = 100;
            wave.WaveLength = 20;
            wave.MaxHeight = 0.1f;
        }
        else if (scene.name == "Main")
        {
            BuildMain();
        }
        else
        {
            // Every scene other than Menu and Main lands here and returns early, with no music or
            // background.
            Make("MenuManager", 0, 0).AddComponent<MenuManager>().NextScene = "Menu";
            Make("GameOverManager", 0, 0).AddComponent<GameOverManager>().Nooo = Clip("Nooo");
            return;
        }
        var music = Make("Music", 0, 0);
        music.AddComponent<AudioSource>().clip = Clip("Track1");
        music.AddComponent<AudioSource>().clip = Clip("Track2");
        var musicPlayer = music.AddComponent<MusicPlayer>();
        musicPlayer.MusicOnSprite = new Sprite("MusicOn", 0.4f, 0.4f);
        musicPlayer.MusicOffSprite = new Sprite("MusicOff", 0.4f, 0.4f);
        musicPlayer.MusicButton = Make("MusicButton", 3.8f, 2.2f).AddComponent<Image>();
        var background = Make("Background", 0, 0).AddComponent<ScrollingBackground>();
        for (int i = 0; i < 3; i++)
        {
            Art("Tile", background.transform, 8.4f);
        }
    }

    /// <summary>
    /// Only the Main scene gets the level, enemies, worm and push zone.
    /// </summary>
    static void BuildMain()
    {
        var level = Make("LevelManager", 0, 0).AddComponent<LevelManager>();
        level.ExplosionPrefab = Art("Explosion", prefabs, 0.5f);
        level.ExplosionPrefab.AddComponent<ParticleSystem>();
        level.ExplosionPrefab.AddComponent<AutoDestory>();
        level.EnemyDeathPrefab = Art("EnemyDeath", prefabs, 0.5f);
        level.EnemyDeathPrefab.AddComponent<DestroyAfter>().Seconds = 1;
        level.GhostPrefab = Art("Ghost", prefabs, 0.5f);
        level.GhostPrefab.AddComponent<DestroyAfter>().Seconds = 1;
        level.HeartPrefab = Art("Heart", prefabs, 0.3f);
        level.PowerupPrefab = Body("Powerup", "Untagged", 0.2f, 0.2f, 0);
        level.PowerupPrefab.AddComponent<PowerupController>();
        level.Floor = Make("Floor", 0, -2.5f);
        level.LevelCompletePanel = Make("LevelCompletePanel", 0, 0);
        level.LevelCompletePanel.AddComponent<Text>().text = "Level complete";
        level.LevelCompletePanel.SetActive(false);
        level.LevelCompleteSound = Clip("LevelComplete");
        level.Awa = Clip("Awa");
        level.InitialHearts = 3;
        level.HealthBar = Make("HealthBar", -3.8f, 2.2f);
        level.LevelText = Make("LevelText", 0, 2.2f).AddComponent<Text>();
        level.ScoreText = Make("ScoreText", 2, 2.2f).AddComponent<Text>();
        level.PowerupEvery = 5;
        var shard = Enemy("Shard", 5, 1, null);
        // A Giant names the Shard prefab as its next-state part. Shard belongs to no enemy group
        // itself.
        var giant = Enemy("Giant", 20, 0.08f, shard);
        level.Enemies = new List<EnemyGroup>
        {
            new EnemyGroup("Small", new List<GameObject> { Enemy("Blob", 10, 0.08f, null), Enemy("Spiky", 10, 0.08f, null) }),
            new EnemyGroup("Big", new List<GameObject> { giant })
        };
        var charge = Clip("Charge");
        level.Levels = new List<Level>
        {
            new Level(new List<Wave> { new Wave("Scouts", 0, 1, 2, charge), new Wave("Runners", 0, 1, 2, null) }),
            new Level(new List<Wave> { new Wave("Giant", 1, 1, 2, Clip("Roar")), new Wave("Scouts", 0, 1, 2, charge) })
        };
        Make("EnemiesSpawner", 0, 0).AddComponent<EnemiesSpawner>();

        var wormObject = Make("Worm", 0, 0);
        // Declaring worm as dynamic lets the assignments below reach either controller type by
        // member name at run time. A member the chosen type lacks throws only when its line runs.
        dynamic worm = wormMode == "worm2" ? wormObject.AddComponent<WormController2>() : wormObject.AddComponent<WormController>();
        worm.Head1Prefab = Art("Head", prefabs, 0.5f);
        worm.Head2Prefab = Art("AngryHead", prefabs, 0.5f);
        worm.RingPrefab = Body("Ring", "Worm", 0.15f, 0, 3);
        worm.TailPrefab = Art("Tail", prefabs, 0.4f);
        worm.NumRings = 15;
        worm.WaveSpeed = 500;
        worm.WaveForwardInflunceSpeed = 0.5f;
        worm.MinWaveHeight = 0.1f;
        worm.MaxWaveForce = 600;
        worm.TimeToPassAllRings = 3;
        // WormController2 gets none of the mode, selection or gun settings.
        if (wormMode != "worm2")
        {
            // Only "fire" picks the gun; every other mode, including the empty one, picks Wave.
            worm.GameMode = wormMode == "fire" ? WormController.Mode.Fire : WormController.Mode.Wave;
            worm.SelectedWormTexture = new Sprite("SelectedRing", 0.3f, 0.3f);
            worm.FireWormPrefab = Art("Gun", prefabs, 0.5f);
            worm.ProjectilePrefab = Body("Projectile", "Projectile", 0.1f, 0, 0);
            worm.ProjectilePrefab.AddComponent<DestroyAfter>().Seconds = 3;
        }

        var pushZone = Make("PushZone", -0.7f, 1);
        var zone = pushZone.AddComponent<Collider2D>();
        zone.radius = 0.8f;
        zone.isTrigger = true;
        pushZone.AddComponent<PushWormDown>().PushDownForce = 500;
    }

    static GameObject Make(string name, float x, float y)
    {
        var obj = new GameObject(name);
        obj.transform.position = new Vector3(x, y, 0);
        return obj;
    }

    /// <summary>
    /// Made at the origin before parenting. The parent setter keeps world position, and every
    /// parent used here sits at the origin, so the local position is zero as well.
    /// </summary>
    static GameObject Art(string name, Transform parent, float size)
    {
        var obj = Make(name, 0, 0);
        obj.transform.parent = parent;
        obj.AddComponent<SpriteRenderer>().sprite = new Sprite(name, size, size);
        return obj;
    }

    // A prefab that falls and touches: sprite, body and circle collider.
    static GameObject Body(string name, string tag, float radius, float gravityScale, float drag)
    {
        // The sprite side is the collider's diameter: a worm ring of radius 0.15 draws 0.3 wide.
        var obj = Art(name, prefabs, radius * 2);
        obj.tag = tag;
        var body = obj.AddComponent<Rigidbody2D>();
        body.gravityScale = gravityScale;
        body.drag = drag;
        obj.AddComponent<Collider2D>().radius = radius;
        return obj;
    }

    static GameObject Enemy(string name, int points, float gravityScale, GameObject part)
    {
        // Every enemy is a 0.5-wide body tagged Enemy with no drag, differing only in points,
        // gravity and parts.
        var enemy = Body(name, "Enemy", 0.25f, gravityScale, 0);
        var controller = enemy.AddComponent<EnemyController>();
        controller.Points = points;
        controller.NextStateParts = part == null ? null : new List<GameObject> { part };
        return enemy;
    }

    static AudioClip Clip(string name)
    {
        // Every clip lasts 3 s, so an AudioSource reports isPlaying for 150 frames after Play.
        return new AudioClip(name, 3);
    }
}
