// Starts the game as README's start command does, for the tests: one server stand-in on a free port,
// and a new device (data folder) for each test unless a test reuses one.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    static GameServer server;

    public static string NewDevice()
    {
        return Path.Combine(Path.GetTempPath(), "geekwords-tests", Guid.NewGuid().ToString("N"));
    }

    public static Scene Start(string device = null)
    {
        if (server == null)
        {
            // Port 0 makes the system pick a free port. The probe only reads the port and stops,
            // so the server can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            GameConfig.server_url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // The server starts once per run, so its players file sits in its own fresh folder
            // that every test shares.
            server = new GameServer(Path.Combine(AppContext.BaseDirectory, "server-data"), Path.Combine(NewDevice(), "players.json"));
            server.Start(GameConfig.server_url);
        }
        Application.persistentDataPath = device ?? NewDevice();
        // Reset so that a payment set by an earlier test does not carry over.
        AppStore.paid = false;
        return Checked(Scene.Load());
    }

    // Carries out the lines and gives what `show` prints then; no script may have thrown.
    public static string Do(this Scene scene, params string[] lines)
    {
        foreach (string line in lines)
        {
            // Run gives an empty string when the line was carried out. Anything else fails and
            // names the line.
            Assert.True(scene.Run(line) == string.Empty, "could not " + line);
            Checked(scene);
        }
        return scene.Show();
    }

    // What the game printed (URLs opened, posts, shares) while the lines ran.
    public static string Printed(this Scene scene, params string[] lines)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            scene.Do(lines);
        }
        finally
        {
            // Restored even when a line fails, so later output is not captured.
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    static Scene Checked(Scene scene)
    {
        // Script exceptions are checked through this field after loading and after every line.
        Assert.Null(Engine.lastException);
        return scene;
    }
}
