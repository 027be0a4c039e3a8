// N1 to N4: PhotonService, as PhotonGlobal creates and services it, against the game-server
// stand-in on loopback.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using ExitGames.Client.Photon;
using Xunit;

public class ConnectionTests : SceneTest
{
    /// <summary>
    /// Reads PhotonGlobal.PS on every use, so it always refers to the service created by the most
    /// recent Connect in this test.
    /// </summary>
    static PhotonService PS { get { return PhotonGlobal.PS; } }

    [Fact]
    public void N1_ConnectsWithEncryptionHandshake_AndDisconnects()
    {
        // Only the lines that start with "Connect" or "Encryption" are compared, so the Connect
        // status must be logged once and must come before a single EncryptionEstablished.
        string log = Log(() =>
        {
            Connect();
            // The condition never holds, so RunUntil simply runs the world for the whole limit
            // given as its second argument, which leaves time for the encryption handshake to
            // finish.
            World.RunUntil(() => false, 300);
        });
        Assert.Equal(new[] { "Connect", "EncryptionEstablished" }, log.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("Connect") || l.StartsWith("Encryption")));

        string reason = null;
        // The handler is attached only around the Disconnect call, so it records just the reason
        // given for this disconnect.
        PhotonService.DisconnectedFromServer onLost = s => reason = s;
        PS.handleDisconnectedFromServer += onLost;
        PS.Disconnect();
        // A single frame is assumed to be enough for the disconnect callback to reach the handler.
        World.Frame();
        PS.handleDisconnectedFromServer -= onLost;
        Assert.Equal("Disconnect", reason);
        Assert.False(PS.nflServerConnection);
        Assert.Null(PS.nflPeer);
    }

    [Fact]
    public void N1_BackgroundThreadSends_OnlyWhenTheMainLoopStalls()
    {
        Connect();
        World.RunUntil(() => false, 100);
        PhotonGlobal.Send(PhotonService.ClientEventCode.PlayerJoinFleetRequest, 7);
        // No frames run during this sleep, and no request may reach the server in that time.
        Thread.Sleep(400);
        Assert.Empty(server.Requests);
        // The spin still runs no frames, so the request can only have been sent from a thread
        // other than the test's own.
        Assert.True(SpinWait.SpinUntil(() => server.Requests.Count == 1, 3000));
        Assert.Equal(84, server.Requests[0].Code);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void N2_LoginReplyBeforeEncryption_IsHeldAndPassedOnOnce_ThenAtOnce(bool beforeConnect)
    {
        // Records the bool from each LoginDataResquest call, so the test can check both how many
        // replies came and in what order.
        List<bool> replies = new List<bool>();
        PhotonService.LoginDataResquest onReply = replies.Add;
        // The server is created before Connect so that Hold can be set first; Connect reuses the
        // existing server through its ?? operator.
        server = new GameServer("127.0.0.1", 0);
        // The server holds back its answer to the connect, or to the encryption request that
        // follows the Connect status.
        server.Hold = beforeConnect;
        // When the server holds the connect itself, Connect must not wait for nflServerConnection.
        // Otherwise it waits, and the Hold set on the next line holds back the encryption answer.
        Connect(!beforeConnect);
        server.Hold = true;
        World.RunUntil(() => false, 100);
        // Attached only after the connection phase, so that nothing dispatched earlier is counted.
        PS.handleLoginDataResquest += onReply;
        try
        {
            // Event 1 carries true at key 1 while the server is holding; the 200 of running that
            // follows must produce no reply.
            server.SendEvent(1, new Dictionary<byte, object> { { 1, true } });
            World.RunUntil(() => false, 200);
            Assert.Empty(replies);
            server.Hold = false;
            Assert.True(World.RunUntil(() => replies.Count > 0));
            // This extra running checks that the held reply is passed on once and is not repeated.
            World.RunUntil(() => false, 100);
            Assert.Equal(new[] { true }, replies);

            // Encryption is now in place, so this second event goes straight through, and its
            // false value shows that it is a new reply and not a repeat.
            server.SendEvent(1, new Dictionary<byte, object> { { 1, false } });
            Assert.True(World.RunUntil(() => replies.Count == 2));
            Assert.False(replies[1]);
        }
        finally { PS.handleLoginDataResquest -= onReply; }
    }

    [Theory]
    [InlineData("Disconnect", "lost", "Disconnect")]
    [InlineData("ExceptionOnConnect", "failed", "ExceptionOnConnect")]
    [InlineData("SilentBeforeConnect", "failed", "TimeoutDisconnect")]
    [InlineData("SilentAfterConnect", "lost", "TimeoutDisconnect")]
    [InlineData("DisconnectByServer", "lost", "DisconnectByServer")]
    [InlineData("DisconnectByServerLogic", "lost", "DisconnectByServerLogic")]
    [InlineData("DisconnectByServerUserLimit", "failed", "DisconnectByServerUserLimit")]
    [InlineData("EncryptionFailedToEstablish", "lost", "Disconnect")]
    public void N3_LostConnection_ReachesItsHandlerWithTheStatusName(string cause, string handler, string status)
    {
        string failed = null, lost = null;
        server = new GameServer("127.0.0.1", 0);
        // With the server stopped before the connect, the attempt has nothing to reach, and the
        // failed handler is expected to get ExceptionOnConnect.
        if (cause == "ExceptionOnConnect")
            server.Stop();
        // A server that holds from the start never answers the connect, which is expected to end
        // in TimeoutDisconnect on the failed handler.
        server.Hold = cause == "SilentBeforeConnect";
        server.RefuseEncryption = cause == "EncryptionFailedToEstablish";
        // The connect is not awaited, because several of the causes never establish a connection.
        Connect(false);
        PhotonService.ConnectionFailed onFailed = s => failed = s;
        PhotonService.DisconnectedFromServer onLost = s => lost = s;
        // Both handlers are attached before any RunUntil, so whichever one the outcome of the
        // connect attempt reaches gets recorded.
        PS.handleConnectionFailed += onFailed;
        PS.handleDisconnectedFromServer += onLost;
        try
        {
            // These causes need an established connection before they act, and the extra 100 of
            // running lets the connection settle.
            if (cause == "Disconnect" || cause.StartsWith("DisconnectByServer") || cause == "SilentAfterConnect")
            {
                Assert.True(World.RunUntil(() => PS.nflServerConnection));
                World.RunUntil(() => false, 100);
            }
            if (cause.StartsWith("Silent"))
            {
                // The timeout is shortened so that holding the server leads to a timeout quickly.
                // For SilentBeforeConnect, Hold is already true.
                PS.nflPeer.DisconnectTimeout = 300;
                server.Hold = true;
            }
            else if (cause == "Disconnect")
                PS.Disconnect();
            else if (cause.StartsWith("DisconnectByServer"))
                server.Disconnect((StatusCode)Enum.Parse(typeof(StatusCode), cause));
            // ExceptionOnConnect and EncryptionFailedToEstablish need no action here; the test
            // only waits for either handler to fire.
            Assert.True(World.RunUntil(() => failed != null || lost != null));
        }
        finally
        {
            PS.handleConnectionFailed -= onFailed;
            PS.handleDisconnectedFromServer -= onLost;
        }
        // Exactly one handler must fire. For example, SilentAfterConnect gives lost =
        // "TimeoutDisconnect" and leaves failed null.
        Assert.Equal(status, handler == "failed" ? failed : lost);
        Assert.Null(handler == "failed" ? lost : failed);
        Assert.False(PS.nflServerConnection);
    }

    // Event codes and the handlers OnEvent dispatches them to.
    static readonly Dictionary<byte, string> handlers = new Dictionary<byte, string>
    {
        { 1, "LoginDataResquest" }, { 2, "LoginedChangeScene" }, { 3, "UpdateAndCheckTime" }, { 4, "ConnectionReconnected" },
        { 5, "FailToConnect" }, { 6, "DisconnectedFromServer" }, { 7, "ConnectionFailed" }, { 9, "PlayerDataUpdate" },
        { 10, "PlayerReceiveNationREXPdata" }, { 11, "UpdatePlayerProgress" }, { 12, "PlayerNameUsed" }, { 15, "DockShipDataUpdate" },
        { 16, "DockShipRecordUpdate" }, { 17, "DockApplyArmorUpdate" }, { 18, "DockGunDataUpdate" }, { 19, "PlayerShipCamo" },
        { 20, "PlayerCamoUpdate" }, { 21, "ListSwapShip" }, { 22, "ModifiedDisplacement" }, { 25, "PlayerChatString" },
        { 30, "RequestMultiPlayID" }, { 31, "PlayerCancelBattle" }, { 32, "PlayerStartBattle" }, { 34, "PlayerRoomUpdate" },
        { 35, "SetGunStatus" }, { 36, "ReceiveRandomTable" }, { 40, "RequestMissionData" }, { 41, "PlayerStartMission" },
        { 42, "PlayerStageClearNext" }, { 43, "ServerMessageToPlayer" }, { 50, "CreatePlayerWarship" }, { 51, "ReceiveShipArmor" },
        { 52, "ReceivePlayerPosition" }, { 53, "ReceiveGunsSet" }, { 55, "PlayerBattleStatusUpdate" }, { 56, "PlayerShipBattleSunk" },
        { 57, "PlayerFireWeapon" }, { 58, "PlayerShipSmoking" }, { 60, "SquadDataUpdate" }, { 61, "SquadPlayerChange" },
        { 62, "SquadInvitation" }, { 65, "PlayerReturnMenuWithResult" }, { 66, "PlayerReturnMenu" }, { 67, "ReturnMenuNow" },
        { 68, "ReceivePlayerReward" }, { 75, "OnSynchronizationPosA" }, { 76, "OnSynchronizationPosB" }, { 77, "OnSynchronizationCon" },
        { 90, "GetFleetData" }, { 91, "FleetAddPlayer" }, { 93, "FleetInvitation" }, { 200, "PurchaseStateFinished" },
        { 201, "ServerPurchaseResponse" }, { 230, "UpdateGameWithLink" }
    };

    /// <summary>
    /// Gives each parameter position a distinct value of the parameter's type, so misplaced
    /// arguments show up. For position 2, an int becomes 12, a float 2.5 and a bool true; any other
    /// type becomes "text2".
    /// </summary>
    static object Sample(Type type, int i)
    {
        if (type == typeof(int)) return 10 + i;
        if (type == typeof(float)) return i + 0.5f;
        if (type == typeof(bool)) return i % 2 == 0;
        return "text" + i;
    }

    [Fact]
    public void N4_EachEventCode_ReachesItsTypedHandler_UnknownAndMistypedAreDropped()
    {
        Connect();
        World.RunUntil(() => false, 100);
        List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();
        Action<string, object[]> record = (name, args) => calls.Add(new KeyValuePair<string, object[]>(name, args));
        List<KeyValuePair<EventInfo, Delegate>> recorders = new List<KeyValuePair<EventInfo, Delegate>>();
        // For each public event of PhotonService, builds a delegate of the event's own type. That
        // delegate boxes every argument into an object[] and calls record with the delegate type's
        // name, so for a handler taking one bool, record(name, new object[] { b }) is called.
        foreach (EventInfo e in typeof(PhotonService).GetEvents())
        {
            ParameterExpression[] ps = e.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Delegate recorder = Expression.Lambda(e.EventHandlerType, Expression.Invoke(Expression.Constant(record), Expression.Constant(e.EventHandlerType.Name),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object))))), ps).Compile();
            // The recorders are kept so that the finally block can remove every one of them,
            // leaving PS without them for later tests.
            e.AddEventHandler(PS, recorder);
            recorders.Add(new KeyValuePair<EventInfo, Delegate>(e, recorder));
        }
        try
        {
            foreach (KeyValuePair<byte, string> handler in handlers)
            {
                // The parameter types of the nested delegate named in the table decide what is
                // sent. Sample receives each type together with its index.
                Type[] types = typeof(PhotonService).GetNestedType(handler.Value).GetMethod("Invoke").GetParameters().Select(p => p.ParameterType).ToArray();
                object[] values = types.Select(Sample).ToArray();
                calls.Clear();
                // Values are keyed 1, 2, 3 and so on, in parameter order.
                server.SendEvent(handler.Key, values.Select((v, i) => new KeyValuePair<byte, object>((byte)(i + 1), v)).ToDictionary(p => p.Key, p => p.Value));
                Assert.True(World.RunUntil(() => calls.Count > 0), "event " + handler.Key);
                // Exactly one event must fire. Its delegate type name must match the table entry,
                // and its arguments must arrive unchanged and in order.
                Assert.Equal(handler.Value, Assert.Single(calls).Key);
                Assert.Equal(values, calls[0].Value);
            }

            calls.Clear();
            string log = Log(() =>
            {
                // Code 99 is not in the table, so it must reach no handler and log no
                // InvalidCastException.
                server.SendEvent(99, new Dictionary<byte, object> { { 1, 5 } });
                // A string sits at key 1, where the Player helper in MenuTests sends an int. The
                // event must be dropped, and exactly one InvalidCastException line must be logged.
                server.SendEvent(9, new Dictionary<byte, object> { { 1, "500" }, { 2, 500 }, { 3, 1 }, { 4, "Nel" }, { 5, 0 } });
                World.RunUntil(() => false, 200);
            });
            Assert.Empty(calls);
            Assert.Single(log.Split('\n'), l => l.Contains("InvalidCastException"));
        }
        finally
        {
            foreach (KeyValuePair<EventInfo, Delegate> r in recorders)
                r.Key.RemoveEventHandler(PS, r.Value);
        }
    }
}
