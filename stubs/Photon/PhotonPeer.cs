// Stand-in for the Photon client library (ExitGames.Client.Photon): the members that PhotonService
// and the game call, working for real over a loopback TCP socket to the game-server stand-in
// (GameServer.cs). Callbacks come only from Service, on the caller's thread; OpCustom and
// SendOutgoingCommands may be called from another thread. The protocol argument is not used, and
// EstablishEncryption is a handshake with no real cipher.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp }

    public enum DebugLevel { OFF, ERROR, WARNING, INFO, ALL }

    public enum StatusCode
    {
        Connect = 1024,
        Disconnect = 1025,
        ExceptionOnConnect = 1023,
        EncryptionEstablished = 1048,
        EncryptionFailedToEstablish = 1049,
        TimeoutDisconnect = 1040,
        DisconnectByServer = 1041,
        DisconnectByServerUserLimit = 1042,
        DisconnectByServerLogic = 1043
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    /// <summary>
    /// Empty here, and no call in this peer ever reaches OnOperationResponse; Photon's
    /// OperationResponse carries OperationCode, ReturnCode, DebugMessage and Parameters, and
    /// operations get their answers through it.
    /// </summary>
    public class OperationResponse { }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    /// <summary>Frames on the wire: a length, a kind, then the kind's body.</summary>
    enum Frame : byte { Connect, Connected, Encrypt, Encrypted, Operation, Event, Ping, Pong, Disconnect }

    static class Wire
    {
        public static byte[] Pack(Frame kind, Action<BinaryWriter> body)
        {
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            w.Write(0);
            w.Write((byte)kind);
            if (body != null)
                body(w);
            w.Seek(0, SeekOrigin.Begin);
            w.Write((int)m.Length - 4);
            return m.ToArray();
        }

        public static void WriteParameters(BinaryWriter w, byte code, Dictionary<byte, object> parameters)
        {
            w.Write(code);
            w.Write((byte)parameters.Count);
            foreach (KeyValuePair<byte, object> p in parameters)
            {
                w.Write(p.Key);
                if (p.Value is int) { w.Write('i'); w.Write((int)p.Value); }
                else if (p.Value is float) { w.Write('f'); w.Write((float)p.Value); }
                else if (p.Value is string) { w.Write('s'); w.Write((string)p.Value); }
                else if (p.Value is bool) { w.Write('b'); w.Write((bool)p.Value); }
                else throw new ArgumentException("cannot send a parameter of type " + p.Value.GetType());
            }
        }

        public static Dictionary<byte, object> ReadParameters(BinaryReader r)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            for (int n = r.ReadByte(); n > 0; n--)
            {
                byte key = r.ReadByte();
                switch (r.ReadChar())
                {
                    case 'i': parameters[key] = r.ReadInt32(); break;
                    case 'f': parameters[key] = r.ReadSingle(); break;
                    case 's': parameters[key] = r.ReadString(); break;
                    default: parameters[key] = r.ReadBoolean(); break;
                }
            }
            return parameters;
        }

        /// <summary>Takes whole frames off the front of the buffer.</summary>
        public static List<BinaryReader> Split(List<byte> buffer)
        {
            List<BinaryReader> frames = new List<BinaryReader>();
            while (buffer.Count >= 4)
            {
                int length = BitConverter.ToInt32(buffer.GetRange(0, 4).ToArray(), 0);
                if (buffer.Count < 4 + length)
                    break;
                frames.Add(new BinaryReader(new MemoryStream(buffer.GetRange(4, length).ToArray())));
                buffer.RemoveRange(0, 4 + length);
            }
            return frames;
        }
    }

    public class PhotonPeer
    {
        readonly IPhotonPeerListener listener;
        readonly object sendLock = new object();
        readonly List<byte[]> outgoing = new List<byte[]>();
        readonly List<byte> incoming = new List<byte>();
        readonly Queue<StatusCode> statuses = new Queue<StatusCode>();
        TcpClient client;
        DateTime lastReceived, lastSent;

        public int DisconnectTimeout = 10000;
        /// <summary>
        /// Read nowhere in this stub; in Photon it sets how often an unacknowledged reliable
        /// command is resent before the peer gives up.
        /// </summary>
        public int SentCountAllowance = 5;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocol)
        {
            this.listener = listener;
        }

        /// <summary>Connects to "host:port"; false when the address can't be read. A refused
        /// connection is reported as ExceptionOnConnect by the next Service.</summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            int colon = serverAddress.LastIndexOf(':');
            int port;
            if (colon < 0 || !int.TryParse(serverAddress.Substring(colon + 1), out port))
                return false;
            try
            {
                client = new TcpClient();
                client.NoDelay = true;
                // Blocks the caller until the socket connects or is refused; Photon's Connect
                // returns at once and reaches the server in the background, reporting the outcome
                // through a later Service.
                client.Connect(serverAddress.Substring(0, colon), port);
            }
            catch (SocketException)
            {
                client = null;
                statuses.Enqueue(StatusCode.ExceptionOnConnect);
                return true;
            }
            lastReceived = DateTime.UtcNow;
            Send(Wire.Pack(Frame.Connect, w => w.Write(applicationName)));
            return true;
        }

        public void Disconnect()
        {
            if (Close())
                statuses.Enqueue(StatusCode.Disconnect);
        }

        public bool EstablishEncryption()
        {
            Send(Wire.Pack(Frame.Encrypt, null));
            return true;
        }

        /// <summary>
        /// sendReliable is ignored and every operation goes in order over the one TCP stream; in
        /// Photon an unreliable operation may be dropped.
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            Send(Wire.Pack(Frame.Operation, w => Wire.WriteParameters(w, customOpCode, customOpParameters)));
            return client != null;
        }

        void Send(byte[] frame)
        {
            lock (sendLock)
                outgoing.Add(frame);
        }

        /// <summary>Writes the queued commands, with a ping when the line has been quiet.</summary>
        public bool SendOutgoingCommands()
        {
            lock (sendLock)
            {
                if (client == null)
                    return false;
                if (outgoing.Count == 0 && (DateTime.UtcNow - lastSent).TotalMilliseconds > 250)
                    outgoing.Add(Wire.Pack(Frame.Ping, null));
                try
                {
                    foreach (byte[] frame in outgoing)
                        client.GetStream().Write(frame, 0, frame.Length);
                }
                catch (Exception) { }
                if (outgoing.Count > 0)
                    lastSent = DateTime.UtcNow;
                outgoing.Clear();
                // Always false here, since each call writes the whole queue; Photon returns true
                // while commands are left for another call.
                return false;
            }
        }

        /// <summary>Sends, then hands everything that has come in to the listener.</summary>
        public void Service()
        {
            SendOutgoingCommands();
            Receive();
            Deliver();
        }

        void Receive()
        {
            if (client == null)
                return;
            bool closed = false;
            try
            {
                Socket s = client.Client;
                closed = s.Poll(0, SelectMode.SelectRead) && s.Available == 0;
                byte[] data = new byte[s.Available];
                if (data.Length > 0)
                {
                    s.Receive(data);
                    incoming.AddRange(data);
                    lastReceived = DateTime.UtcNow;
                }
            }
            catch (Exception) { closed = true; }

            foreach (BinaryReader r in Wire.Split(incoming))
            {
                switch ((Frame)r.ReadByte())
                {
                    case Frame.Connected: statuses.Enqueue(StatusCode.Connect); break;
                    case Frame.Encrypted:
                        statuses.Enqueue(r.ReadBoolean() ? StatusCode.EncryptionEstablished : StatusCode.EncryptionFailedToEstablish);
                        break;
                    case Frame.Event:
                        EventData e = new EventData();
                        e.Code = r.ReadByte();
                        e.Parameters = Wire.ReadParameters(r);
                        Deliver();
                        listener.OnEvent(e);
                        break;
                    case Frame.Disconnect:
                        Close();
                        statuses.Enqueue((StatusCode)r.ReadInt32());
                        return;
                }
            }
            if (closed && Close())
                statuses.Enqueue(StatusCode.DisconnectByServer);
            else if (client != null && (DateTime.UtcNow - lastReceived).TotalMilliseconds > DisconnectTimeout && Close())
                statuses.Enqueue(StatusCode.TimeoutDisconnect);
        }

        /// <summary>Statuses that came before an event reach the listener before it.</summary>
        void Deliver()
        {
            while (statuses.Count > 0)
                listener.OnStatusChanged(statuses.Dequeue());
        }

        bool Close()
        {
            lock (sendLock)
            {
                if (client == null)
                    return false;
                client.Close();
                client = null;
                outgoing.Clear();
                return true;
            }
        }
    }
}
