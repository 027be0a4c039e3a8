// What every test shares: one sequential collection (the engine stand-in and PhotonGlobal are
// static), a scene that is unloaded after each test, and the end of PhotonService's background
// thread when the run is over.
using System;
using System.IO;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameEnd> { }

public class GameEnd : IDisposable
{
    public void Dispose() { PhotonGlobal.EndGame = true; }
}

[Collection("Game")]
public abstract class SceneTest : IDisposable
{
    protected GameServer server;

    protected SceneTest()
    {
        UnityEngine.Screen.width = 1920;
        UnityEngine.Screen.height = 1080;
    }

    /// <summary>PhotonGlobal, as a scene holds it, connected to a new server stand-in.</summary>
    protected PhotonGlobal Connect(bool wait = true)
    {
        server = server ?? new GameServer("127.0.0.1", 0);
        PhotonGlobal photon = World.Make<PhotonGlobal>("Photon");
        photon.serverAddress = "127.0.0.1";
        photon.serverPort = server.Port;
        World.Awake(World.objects.Count - 1);
        if (wait)
            Assert.True(World.RunUntil(() => PhotonGlobal.PS.nflServerConnection));
        return photon;
    }

    /// <summary>What the game logs to the console while the action runs.</summary>
    protected static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    public virtual void Dispose()
    {
        World.Unload();
        if (PhotonGlobal.PS != null)
        {
            PhotonGlobal.PS.Disconnect();
            PhotonGlobal.PS.Service();
        }
        if (server != null)
            server.Stop();
    }
}
