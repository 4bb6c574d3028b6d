// The start: lays out the game's scene in code (the engine's scene file is not written), then reads
// lines of a frame count and the keys held (Space Escape Q Fire1 Left Right Up Down), steps the
// engine stand-in's frame loop and prints a status line after each.
using System;
using System.Linq;
using UnityEngine;

public static class Scene {
    public static Camera Camera;

    public static void Build(int seed) {
        Host.Reset(seed);
        New("AudioController").AddComponent<AudioController>().MaxNumberOfSounds = 8;

        //prefabs, kept out of the running scene
        var bullet = New("Bullet");
        var shot = New("Shot", "Bullet", bullet);
        var bulletScript = shot.AddComponent<BulletScrips>();
        bulletScript.minPosition = -34;
        bulletScript.maxPosition = 34;
        shot.AddComponent<Rigidbody2D>();
        Box(shot, 0.5f, 0.2f);
        Host.Prefab(bullet);

        var generator = New("Generator");
        var body = New("WHGenerator", "Enemy", generator);
        var enemy = body.AddComponent<WHGeneratorScript>();
        Health(enemy, 100, "enemy hit", "enemy death", 0.2f);
        var enemyAnimator = body.AddComponent<Animator>();
        enemyAnimator.AddEvent("OpenWormhole", 1, "WormwholeDone");
        enemyAnimator.AddEvent("EnemyDying", 0.5f, "Disable");
        Box(body, 2, 2);
        var core = New("Core", "InnerSpace", body);
        Box(core, 0.5f, 0.5f);
        core.AddComponent<ParticleSystem>();
        Host.Prefab(generator);

        var healthPack = New("HealthPack", "Health");
        healthPack.AddComponent<HealthpackScript>();
        Box(healthPack, 1, 1);
        Host.Prefab(healthPack);

        //game controller and its texts
        var controllerObject = New("GameController");
        var controllerAnimator = controllerObject.AddComponent<Animator>();
        controllerAnimator.AddEvent("MenuStartUp", 1, "SetGameState", GameState.MENU);
        controllerAnimator.AddEvent("HOLE", 0, "PlaySfx");
        var controller = controllerObject.AddComponent<GameControllerScript>();
        controller.enemyIndicator = New("EnemyIndicator");
        controller.enemy = generator;
        controller.healthPack = healthPack;
        controller.tmScore = Text("Score");
        controller.tmBestScore = Text("BestScore");
        controller.startSpawnRate = 5;
        controller.endSpawnRate = 1;
        controller.endTime = 100;
        controller.healthSpawRate = 10;
        controller.sfxHole = Clip("hole");

        //player: the root holds the body, the child the script
        var root = New("Player");
        root.AddComponent<Rigidbody2D>();
        var ship = New("Ship", "Player", root);
        var player = ship.AddComponent<PlayerController>();
        ship.AddComponent<Animator>().AddEvent("PlayerDying", 1, "Dead");
        Box(ship, 1, 1);
        player.Bullet = bullet;
        player.healthIndicator = New("HealthBar", "Untagged", ship).transform;
        player.sfxFire = Clip("fire");
        player.sfxHealth = Clip("health");
        player.speed = 50;
        player.maxSpeed = 10;
        player.firePower = 50;
        Health(player, 100, "hit", "death", 0.5f);

        //level: edges above and below, world borders beyond the bullets' wrap
        Box(New("LevelEdgeTop", "LevelEdge", null, 0, 7.4f), 200, 2);
        Box(New("LevelEdgeBottom", "LevelEdge", null, 0, -7.4f), 200, 2);
        foreach(var side in new[] { -45, 45 }) {
            var border = New("WorldBorder", "Untagged", null, side);
            border.AddComponent<WorldBorderScript>();
            Box(border, 20, 40);
        }

        var cameraObject = New("Camera", "MainCamera", null, 0, 0, -10);
        Camera = cameraObject.AddComponent<Camera>();
        var follow = cameraObject.AddComponent<CameraScript>();
        follow.ToBeFollowed = root.transform;
        follow.minX = -20;
        follow.maxX = 20;

        New("Screenshots").AddComponent<ScreenshotsScript>();
    }

    static GameObject New(string name, string tag = "Untagged", GameObject parent = null, float x = 0, float y = 0, float z = 0) {
        var obj = new GameObject { name = name, tag = tag };
        obj.transform.parent = parent == null ? null : parent.transform;
        obj.transform.position = new Vector3(x, y, z);
        return obj;
    }

    static void Box(GameObject obj, float width, float height) {
        obj.AddComponent<Collider2D>().size = new Vector2(width, height);
    }

    static AudioClip Clip(string name) {
        return new AudioClip { name = name };
    }

    static void Health(Killable killable, float health, string hit, string death, float hitInterval) {
        killable.maxHealth = killable.startHealth = health;
        killable.hitSFX = Clip(hit);
        killable.deathSFX = Clip(death);
        killable.hitAudioInterval = hitInterval;
    }

    static TextMesh Text(string name) {
        var obj = New(name);
        obj.AddComponent<Renderer>();
        var layer = obj.AddComponent<LayerSetter>();
        layer.sortingOrder = 10;
        layer.LAYER_NAME = "UI";
        return obj.AddComponent<TextMesh>();
    }

    //the text screen
    public static string Status() {
        var game = GameControllerScript.Instance;
        var player = PlayerController.Instance;
        var p = player.transform.root.position;
        return string.Format("t {0:F2} | {1} | {2} | {3} | player {4:F2},{5:F2} hp {6} {7}{8}{9} | arrow {10} | camera {11:F2}",
            Time.time, game.CurrentGameState, game.tmScore.text, game.tmBestScore.text, p.x, p.y, player.health, player.isAlive ? "alive" : "dead",
            string.Concat(Host.Active<WHGeneratorScript>().Select(g => string.Format(" | generator {0:F2},{1:F2} {2}", g.transform.position.x, g.transform.position.y, g.isAlive ? "alive" : "dead"))),
            string.Concat(Host.Active<HealthpackScript>().Select(h => string.Format(" | pack {0:F2},{1:F2}", h.transform.position.x, h.transform.position.y))),
            game.enemyIndicator.transform.localScale.x, Camera.transform.position.x);
    }
}

public static class Program {
    public static void Main() {
        Scene.Build(Environment.TickCount);
        for(string line; (line = Console.ReadLine()) != null;) {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int frames;
            if(words.Length == 0 || !int.TryParse(words[0], out frames))
                continue;
            Host.Step(frames, words.Skip(1));
            Console.WriteLine(Scene.Status());
        }
    }
}
