// The start: does Unity's part for the menu scene and the battle scene, and no more. It starts the
// game-server stand-in on this machine, builds both scenes, and reads commands from standard input;
// after each line it prints what is on screen, the gun and plane figures, and the requests the
// server got.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;

public static class Program
{
    // The setting that points PhotonGlobal at the game server: this machine.
    const string ServerAddress = "127.0.0.1";

    const string Help =
        "commands: click NAME | type TEXT | frames N | screen WIDTH HEIGHT | event CODE i:1 s:Name b:true f:1.5 ...\n" +
        "          aim FACE_ANGLE ELEVATION(0-1) | fire | engine | throttle 0-1 | help | quit";

    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        GameServer server = new GameServer(ServerAddress, 0);
        MenuScene menu = new MenuScene(ServerAddress, server.Port);
        BattleScene battle = new BattleScene();
        World.RunUntil(() => PhotonGlobal.PS.nflServerConnection);
        int requestsShown = 0;
        Console.WriteLine(Help);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            try { Run(line.Trim(), menu, battle, server); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            Console.Write(menu.Screen() + battle.Screen());
            foreach (GameServer.Request request in server.Requests.Skip(requestsShown))
                Console.WriteLine("server got: " + request);
            requestsShown = server.Requests.Count;
        }
        World.Send("OnApplicationQuit");
        server.Stop();
    }

    static void Run(string line, MenuScene menu, BattleScene battle, GameServer server)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "click": menu.Click(words[1]); break;
            case "type": menu.Type(line.Substring(5)); break;
            case "frames": World.Frames(int.Parse(words[1])); break;
            case "screen":
                UnityEngine.Screen.width = int.Parse(words[1]);
                UnityEngine.Screen.height = int.Parse(words[2]);
                World.Frame();
                break;
            case "event":
                Dictionary<byte, object> parameters = new Dictionary<byte, object>();
                for (int i = 2; i < words.Length; i++)
                    parameters[(byte)(i - 1)] = Value(words[i]);
                server.SendEvent(byte.Parse(words[1]), parameters);
                break;
            case "aim":
                battle.ship.faceAngle = float.Parse(words[1]);
                battle.ship.shootAngle = float.Parse(words[2]);
                break;
            case "fire": Console.WriteLine(battle.Fire() ? "fired" : "refused"); break;
            case "engine": battle.plane.engineStarted = !battle.plane.engineStarted; break;
            case "throttle": battle.plane.throttleInput = float.Parse(words[1]); break;
            default: Console.WriteLine(Help); break;
        }
        // A frame to send what the line asked for, time for the server to get it and for what it
        // sent to arrive, and a frame to take that in.
        World.Frame();
        Thread.Sleep(50);
        World.Frame();
    }

    static object Value(string typed)
    {
        string value = typed.Substring(2);
        switch (typed[0])
        {
            case 'i': return int.Parse(value);
            case 'f': return float.Parse(value);
            case 'b': return bool.Parse(value);
            default: return value;
        }
    }
}
