using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The scripts' singletons and the engine's clock are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the start's scene in a folder of its own and plays it through the stand-in's frame
/// loop. Score requests go to the stand-in score server, through a proxy setting as the README's.
/// </summary>
static class Play {
    public static readonly string Records = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"), "scores.txt");
    static StringWriter output;

    static Play() {
        Directory.CreateDirectory(Path.GetDirectoryName(Records));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        new Thread(() => ScoreServer.Serve(port, Records)) { IsBackground = true }.Start();
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
    }

    public static GameControllerScript Game { get { return GameControllerScript.Instance; } }
    public static PlayerController Player { get { return PlayerController.Instance; } }
    public static Transform Root { get { return Player.transform.root; } }
    public static Rigidbody2D Body { get { return Root.GetComponent<Rigidbody2D>(); } }
    public static string Output { get { return output.ToString(); } }

    //a new launch; the same folder keeps what the last launch saved
    public static string Launch(string folder = null) {
        folder = folder ?? Path.Combine(Path.GetDirectoryName(Records), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        foreach(var type in new[] { typeof(GameControllerScript), typeof(PlayerController), typeof(AudioController) }) {
            type.GetProperty("Instance").SetValue(null, null);
        }
        output = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(output));
        Scene.Build(1);
        return folder;
    }

    public static void Frames(int count, params string[] keys) {
        Host.Step(count, keys);
    }

    //from the menu into the main loop
    public static void Start() {
        Frames(1, "Space");
        Frames(1);
    }

    public static void PlaceRoot(float x, float y) {
        Root.position = new Vector3(x, y, 0);
        Body.velocity = Vector2.zero;
    }
}
