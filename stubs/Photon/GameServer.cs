// Stand-in for the game server: a plain loopback server with no game logic. It answers the connect
// and the encryption handshake of the Photon client stand-in (PhotonPeer.cs), prints each request it
// gets and keeps it for whoever asks, sends the events it is told to, and can drop its clients with
// or without a reason. Hold keeps its answers back until it is lifted, and RefuseEncryption fails
// the handshake, so that a client's waiting, timeout and failure paths can be tried.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    public class GameServer
    {
        public class Request
        {
            public byte Code;
            public Dictionary<byte, object> Parameters;
            public override string ToString()
            {
                return "request " + Code + " {" + string.Join(", ", Parameters.Select(p => p.Key + "=" + p.Value)) + "}";
            }
        }

        readonly TcpListener listener;
        readonly List<TcpClient> clients = new List<TcpClient>();
        readonly List<Request> requests = new List<Request>();
        readonly List<KeyValuePair<TcpClient, byte[]>> held = new List<KeyValuePair<TcpClient, byte[]>>();
        bool hold;
        public volatile bool RefuseEncryption;

        public GameServer(string address, int port)
        {
            listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            Thread accept = new Thread(Accept);
            accept.IsBackground = true;
            accept.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>The requests received so far, oldest first.</summary>
        public List<Request> Requests
        {
            get { lock (requests) return new List<Request>(requests); }
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients)
                        clients.Add(client);
                    Thread read = new Thread(() => Read(client));
                    read.IsBackground = true;
                    read.Start();
                }
            }
            catch (Exception) { }
        }

        void Read(TcpClient client)
        {
            List<byte> buffer = new List<byte>();
            byte[] chunk = new byte[4096];
            try
            {
                int n;
                while ((n = client.GetStream().Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.AddRange(chunk.Take(n));
                    foreach (BinaryReader r in Wire.Split(buffer))
                        Handle(client, r);
                }
            }
            catch (Exception) { }
            lock (clients)
                clients.Remove(client);
            client.Close();
        }

        void Handle(TcpClient client, BinaryReader r)
        {
            switch ((Frame)r.ReadByte())
            {
                case Frame.Connect: Answer(client, Wire.Pack(Frame.Connected, null)); break;
                case Frame.Encrypt: Answer(client, Wire.Pack(Frame.Encrypted, w => w.Write(!RefuseEncryption))); break;
                case Frame.Ping: Answer(client, Wire.Pack(Frame.Pong, null)); break;
                case Frame.Operation:
                    Request request = new Request();
                    request.Code = r.ReadByte();
                    request.Parameters = Wire.ReadParameters(r);
                    lock (requests)
                        requests.Add(request);
                    Console.WriteLine("server: " + request);
                    break;
            }
        }

        public bool Hold
        {
            get { lock (held) return hold; }
            set
            {
                lock (held)
                {
                    hold = value;
                    if (!hold)
                        foreach (KeyValuePair<TcpClient, byte[]> answer in held)
                            Write(answer.Key, answer.Value);
                    held.Clear();
                }
            }
        }

        void Answer(TcpClient client, byte[] frame)
        {
            lock (held)
            {
                if (hold)
                    held.Add(new KeyValuePair<TcpClient, byte[]>(client, frame));
                else
                    Write(client, frame);
            }
        }

        static void Write(TcpClient client, byte[] frame)
        {
            try { client.GetStream().Write(frame, 0, frame.Length); }
            catch (Exception) { }
        }

        TcpClient[] Clients()
        {
            lock (clients)
                return clients.ToArray();
        }

        /// <summary>Sends an event with its typed parameters to every client.</summary>
        public void SendEvent(byte code, Dictionary<byte, object> parameters)
        {
            byte[] frame = Wire.Pack(Frame.Event, w => Wire.WriteParameters(w, code, parameters));
            foreach (TcpClient client in Clients())
                Write(client, frame);
        }

        /// <summary>Ends every client's connection, telling it the reason first unless it is DisconnectByServer.</summary>
        public void Disconnect(StatusCode reason)
        {
            foreach (TcpClient client in Clients())
            {
                if (reason != StatusCode.DisconnectByServer)
                    Write(client, Wire.Pack(Frame.Disconnect, w => w.Write((int)reason)));
                try { client.Client.Shutdown(SocketShutdown.Send); }
                catch (Exception) { }
            }
        }

        public void Stop()
        {
            listener.Stop();
            Disconnect(StatusCode.DisconnectByServer);
        }
    }
}
