using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the game's one PhotonService, connects it to the server set on this object and services it
/// from the main loop.
/// </summary>
public class PhotonGlobal : MonoBehaviour
{
    public static PhotonService PS;
    /// <summary>Ends the background sender thread of PhotonService.</summary>
    public static bool EndGame = false;
    /// <summary>Main loop ticks missed; the background thread sends once it reaches 5.</summary>
    public static int NeedBgThread = 0;
    public string serverAddress;
    public int serverPort;
    public string applicationName;

    void Awake()
    {
        if (PS == null)
            PS = new PhotonService();
        if (!PS.nflServerConnection)
            PS.Connect(serverAddress, serverPort, applicationName);
    }

    void Update()
    {
        PS.Service();
        // The main loop is running, so the background thread need not send.
        NeedBgThread = 0;
    }

    void OnApplicationQuit()
    {
        PS.Disconnect();
        EndGame = true;
    }

    /// <summary>
    /// Sends a request while connected, its values under the parameter keys 1, 2, 3... in order.
    /// </summary>
    public static void Send(PhotonService.ClientEventCode code, params object[] values)
    {
        if (PS == null || !PS.nflServerConnection)
            return;
        Dictionary<byte, object> parameters = new Dictionary<byte, object>();
        for (int i = 0; i < values.Length; i++)
            parameters[(byte)(i + 1)] = values[i];
        PS.nflPeer.OpCustom((byte)code, parameters, true);
    }
}
