/*
 * Plays whole runs of the game end to end through Play's helpers. Each test launches a fresh scene
 * in its own folder, steps frames with optional held keys, and asserts on the shared controller
 * singletons, the player's root transform and body, captured console output and files written to
 * disk. Most tests call Launch, then Start to reach the main loop, then advance a counted number
 * of frames before checking. Frames spent before Start let timed spawns appear before the run
 * begins.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;
using static UnityEngine.Host;

// One test a job of the game, played through the start's scene.
public class JobTests {
    [Fact]
    public void MenuShowsScoreAndSavedBestThenSpaceShowsThePlayer() {
        Launch();
        // The best score is stored after Launch but before the first frame, so the menu already
        // shows it on that frame; 12.5 is printed with four integer and three decimal digits as
        // BEST 0012.500.
        PlayerPrefs.SetFloat("BestScore", 12.5f);
        Frames(1);
        Assert.Equal(GameState.MENU, Game.CurrentGameState);
        Assert.Equal("SCORE 0000.000", Game.tmScore.text);
        Assert.Equal("BEST 0012.500", Game.tmBestScore.text);
        Assert.Equal("UI", Game.tmBestScore.GetComponent<Renderer>().sortingLayerName);
        // In the menu the player's root is scaled to zero. Space restores unit scale on the frame
        // it is held, but the state only reads MAINGAMELOOP one frame later.
        Assert.Equal(Vector3.zero, Root.localScale);
        Frames(1, "Space");
        Assert.Equal(Vector3.one, Root.localScale);
        Frames(1);
        Assert.Equal(GameState.MAINGAMELOOP, Game.CurrentGameState);
    }

    [Fact]
    public void ScoreGrowsBestFollowsAndIsShownByTheNextLaunch() {
        // The folder is kept so that the second Launch reuses the preferences saved by the first.
        var folder = Launch();
        Start();
        // Sixty frames of play give a score of exactly 1.000, and the best follows the score while
        // the run lasts.
        Frames(60);
        Assert.Equal("SCORE 0001.000", Game.tmScore.text);
        Assert.Equal("BEST 0001.000", Game.tmBestScore.text);
        Frames(1, "Escape");
        Frames(2);
        // The Escape frame still counts, so 61 frames give 61/60 ≈ 1.017; the two frames after it
        // add nothing.
        Assert.Equal(1.017f, PlayerPrefs.GetFloat("BestScore"), 3);
        Launch(folder);
        Frames(1);
        Assert.Equal("BEST 0001.017", Game.tmBestScore.text);
    }

    [Fact]
    public void AxesFlyThePlayerAndTheCameraFollowsX() {
        Launch();
        Start();
        // Holding Right for 30 frames carries the root past x = 1. Speed may exceed maxSpeed by up
        // to 1.5, and the camera trails between x = 0.1 and the player.
        Frames(30, "Right");
        Assert.True(Root.position.x > 1);
        Assert.InRange(Body.velocity.magnitude, 1, Player.maxSpeed + 1.5f);
        Assert.InRange(Scene.Camera.transform.position.x, 0.1f, Root.position.x);
        Frames(10);
        // Facing is held in the root's x scale: 1 after moving right, flipped to -1 on the first
        // Left frame.
        Assert.Equal(1, Root.localScale.x);
        Frames(1, "Left");
        Assert.Equal(-1, Root.localScale.x);
        // Every frame of the 60-frame climb is checked, so the height must stay within 0 to 6
        // throughout, not only at the end.
        for(int i = 0; i < 60; i++) {
            Frames(1, "Up");
            Assert.InRange(Root.position.y, 0, 6);
        }
        // The camera follows only x; its y stays at 0 and its z at -10.
        var camera = Scene.Camera.transform.position;
        Assert.Equal(0, camera.y);
        Assert.Equal(-10, camera.z);
    }

    [Fact]
    public void FireShootsAPooledBulletThatWrapsAndHurtsAKillable() {
        Launch();
        Start();
        Frames(1, "Fire1");
        // One pooled bullet appears at x = -1 with an x velocity of -25, and the fire sound is
        // logged.
        var bullet = Assert.Single(Active<BulletScrips>());
        Assert.Equal(-1, bullet.transform.position.x, 3);
        Assert.Equal(-25, bullet.GetComponent<Rigidbody2D>().velocity.x);
        Assert.Contains("sound: fire", Output);
        // At -25 units per second, 60 frames carry it from -1 to about -26, which matches the
        // score test's sixty frames per unit.
        Frames(60);
        Assert.Equal(-26, bullet.transform.position.x, 0);
        // Within the next 120 frames the bullet is back in the pool and the player has lost
        // exactly firePower, so the shot came round and hit its own shooter.
        Frames(120);
        Assert.Empty(Active<BulletScrips>());
        Assert.Equal(Player.maxHealth - Player.firePower, Player.health);
    }

    [Fact]
    public void GeneratorDescendsOpensAWormholeAndQEndsTheRun() {
        Launch();
        Start();
        // 300 frames into the run, exactly one generator is active, inside x -15..15 and y -5..7.
        Frames(300);
        var generator = Assert.Single(Active<WHGeneratorScript>());
        var p = generator.transform.position;
        Assert.InRange(p.x, -15, 15);
        Assert.InRange(p.y, -5, 7);
        // The run stays in the main loop for 120 more frames and opens the wormhole within the
        // following 60, with the player still alive. Q then reaches GAMEOVER within two frames.
        Frames(120);
        Assert.Equal(GameState.MAINGAMELOOP, Game.CurrentGameState);
        Frames(60);
        Assert.Equal(GameState.WORMHOLE, Game.CurrentGameState);
        Assert.True(Player.isAlive);
        Assert.Contains("sound: hole", Output);
        Frames(1, "Q");
        Frames(2);
        Assert.Equal(GameState.GAMEOVER, Game.CurrentGameState);
    }

    [Fact]
    public void HealthPackRisesAndHealsOnTouch() {
        Launch();
        // Waiting 600 frames in the menu means a health pack is already active, at y ≈ -7, on the
        // first frame of the run.
        Frames(600);
        Start();
        Frames(1);
        var pack = Assert.Single(Active<HealthpackScript>());
        Assert.Equal(-7, pack.transform.position.y, 1);
        // Disabling every generator leaves only the pack and the player in play while the pack
        // rises.
        foreach(var generator in Active<WHGeneratorScript>())
            generator.Disable();
        PlaceRoot(0, 4);
        Frames(120);
        Assert.InRange(pack.transform.position.y, -5, 5);
        // After Hit(60), touching the pack must bring health to exactly 90 and consume the pack.
        Player.Hit(60);
        PlaceRoot(pack.transform.position.x, pack.transform.position.y);
        Frames(2);
        Assert.Equal(90, Player.health);
        Assert.Contains("sound: health", Output);
        Assert.Empty(Active<HealthpackScript>());
    }

    [Fact]
    public void EdgeHurtsWorldBorderKillsAndDyingOpensTheWormhole() {
        Launch();
        Start();
        Frames(30);
        // At y = 6 the player touches the top edge. One hit takes health to 75, sets the health
        // bar's x scale to 3 and logs the hit sound.
        PlaceRoot(0, 6);
        Frames(2);
        Assert.Equal(75, Player.health);
        Assert.Equal(3, Player.healthIndicator.localScale.x);
        Assert.Contains("sound: hit", Output);
        // At x = 40 the world border kills at once and the state becomes DYING; after 60 more
        // frames it becomes WORMHOLE.
        PlaceRoot(40, 0);
        Frames(2);
        Assert.False(Player.isAlive);
        Assert.Equal(GameState.DYING, Game.CurrentGameState);
        Assert.Contains("sound: death", Output);
        Frames(60);
        Assert.Equal(GameState.WORMHOLE, Game.CurrentGameState);
        // A bare killable with a body and a unit collider, placed at x = -40, shows that the
        // border kills any killable, not only the player.
        var drifter = new GameObject();
        var killable = drifter.AddComponent<Killable>();
        killable.startHealth = 100;
        drifter.AddComponent<Rigidbody2D>();
        drifter.AddComponent<Collider2D>().size = new Vector2(1, 1);
        drifter.transform.position = new Vector3(-40, 0, 0);
        Frames(2);
        Assert.False(killable.isAlive);
    }

    [Fact]
    public void EscapeEndsTheRunCleansUpAndTheMenuStartsTheNext() {
        Launch();
        // After 600 menu frames and Start, the run holds a bullet, a damaged player and one
        // generator, all of which game over must clear.
        Frames(600);
        Start();
        Frames(1, "Fire1");
        Player.Hit(30);
        var x = Assert.Single(Active<WHGeneratorScript>()).transform.position.x;
        // Standing 16 units from the generator, on the side toward x = 0, is beyond the arrow's
        // range, so the arrow becomes visible.
        PlaceRoot(x > 0 ? x - 16 : x + 16, 2);
        Frames(2);
        Assert.NotEqual(0, Game.enemyIndicator.transform.localScale.x);
        Body.velocity = Vector2.zero;
        Frames(1, "Escape");
        Frames(2);
        // Game over empties every pool, hides the arrow and the player, returns the root to about
        // the origin and restores full health.
        Assert.Equal(GameState.GAMEOVER, Game.CurrentGameState);
        Assert.Empty(Active<BulletScrips>());
        Assert.Empty(Active<WHGeneratorScript>());
        Assert.Empty(Active<HealthpackScript>());
        Assert.Equal(Vector3.zero, Game.enemyIndicator.transform.localScale);
        Assert.InRange(Root.position.magnitude, 0, 0.1f);
        Assert.Equal(Vector3.zero, Root.localScale);
        Assert.Equal(Player.maxHealth, Player.health);
        // Sixty frames after game over the menu returns, and Start shows the player again for a
        // new run.
        Frames(60);
        Assert.Equal(GameState.MENU, Game.CurrentGameState);
        Start();
        Assert.Equal(GameState.MAINGAMELOOP, Game.CurrentGameState);
        Assert.Equal(1, Root.localScale.y);
    }

    [Fact]
    public void GameOverSendsDeviceInfoThenTheScore() {
        // Reads the score records and keeps only score submissions, returning none before the file
        // exists. The count taken before Launch tells this run's line apart from earlier tests'
        // lines.
        Func<string[]> scores = () => File.Exists(Records) ? File.ReadAllLines(Records).Where(r => r.StartsWith("SubmitGameScore.php ")).ToArray() : new string[0];
        var before = scores().Length;
        Launch();
        Start();
        // Escape falls on the 60th frame of the run, so the score field reads 1.0.
        Frames(59);
        Frames(1, "Escape");
        Frames(2);
        // The submission arrives off the test thread, so the test polls for a new line for up to
        // ten seconds.
        for(int i = 0; i < 100 && scores().Length == before; i++)
            Thread.Sleep(100);
        var device = SystemInfo.deviceUniqueIdentifier;
        // Each record is the request path, a space and pipe-separated fields. "SubmitGameScore.php
        // " is exactly 20 characters long.
        var fields = scores().Last().Substring(20).Split('|');
        Assert.Equal(new[] { "YOUR_GAME_ID", device, "0" }, new[] { fields[0], fields[1], fields[3] });
        Assert.Equal(1.0, double.Parse(fields[2], CultureInfo.InvariantCulture), 2);
        Assert.Equal(1.017, double.Parse(fields[4], CultureInfo.InvariantCulture), 2);
        // The first record in the file must be this device's info submission, carrying 96, 1280
        // and 720.
        Assert.Equal("SubmitDeviceInfo.php " + device + "|96|1280|720", File.ReadLines(Records).First());
    }

    [Fact]
    public void SoundsPlayRoundRobinOverThePool() {
        Launch();
        Frames(1);
        // With eight sources, clip i lands on source (i + 1) mod 8: clip 7 on source 0, clip 8 on
        // source 1 in place of clip 0, and clip 1 on source 2.
        var clips = Enumerable.Range(0, 9).Select(i => new AudioClip { name = "clip" + i }).ToArray();
        foreach(var clip in clips)
            AudioController.Play(clip);
        var sources = AudioController.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Equal(8, sources.Length);
        Assert.Equal(clips[7], sources[0].clip);
        Assert.Equal(clips[8], sources[1].clip);
        Assert.Equal(clips[1], sources[2].clip);
    }

    [Fact]
    public void RunsAreCountedScriptsCopiedAndScreenshotsTaken() {
        // Walks up from the test binaries to the nearest folder that holds Assets/Scripts.
        var repository = AppDomain.CurrentDomain.BaseDirectory;
        while(!Directory.Exists(Path.Combine(repository, "Assets", "Scripts")))
            repository = Path.GetDirectoryName(repository);
        var folder = Launch();
        var scripts = Directory.CreateDirectory(Path.Combine(folder, "Assets", "Scripts")).FullName;
        foreach(var file in Directory.GetFiles(Path.Combine(repository, "Assets", "Scripts"), "*.cs"))
            File.Copy(file, Path.Combine(scripts, Path.GetFileName(file)));
        // An empty Editor/Tool.cs checks that subfolders are copied along with the top-level
        // scripts.
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(scripts, "Editor")).FullName, "Tool.cs"), "");
        Frames(1);
        // The first launch in a folder records run number 0. Launching the same folder again
        // raises it to 1, copies the scripts into Scripts-00001 and saves an LD30-00001
        // screenshot.
        Assert.Equal("0", File.ReadAllText("RunNr.txt").Trim());
        Launch(folder);
        Frames(2);
        Assert.Equal("1", File.ReadAllText("RunNr.txt").Trim());
        Assert.Equal(12, Directory.GetFiles(Path.Combine(folder, "ScreenShots", "Scripts-00001"), "*.cs").Length);
        Assert.True(File.Exists(Path.Combine(folder, "ScreenShots", "Scripts-00001", "Editor", "Tool.cs")));
        Assert.NotEmpty(Directory.GetFiles(Path.Combine(folder, "ScreenShots"), "LD30-00001-*.png"));
        // Counts logged screenshot lines: one has been taken after 240 frames, and a second 60
        // frames later.
        Func<int> shots = () => Output.Split('\n').Count(l => l.StartsWith("screenshot: "));
        Frames(240);
        Assert.Equal(1, shots());
        Frames(60);
        Assert.Equal(2, shots());
    }
}
