// Stand-in for the Unity engine's networking: NetworkIdentity, NetworkBehaviour, the Command,
// ClientRpc and SyncVar attributes, and a small loopback transport between two devices. The host
// listens on 127.0.0.1 at networkPort; the client connects to networkAddress and networkPort.
// Messages name a network object, a member and its arguments, and are handled on the main loop.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SyncVarAttribute : Attribute { }

    // The same netId names the same object on each device.
    public class NetworkIdentity : MonoBehaviour
    {
        public int netId;
        public bool isLocalPlayer;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer => NetworkManager.isServer;

        int netId => GetComponent<NetworkIdentity>().netId;

        // A command called on the host runs at once there; sent by the client, it runs on the
        // host's copy of this object.
        protected void SendCommand(string command, params object[] args)
        {
            if (isServer) NetworkManager.Invoke(this, command, args);
            else NetworkManager.Send(netId, command, args);
        }

        // An RPC sent by the host runs on the client's copy of this object.
        protected void SendRPC(string rpc, params object[] args)
        {
            if (isServer) NetworkManager.Send(netId, rpc, args);
        }

        // A SyncVar set on the host reaches the client.
        protected void SetSyncVar(string field, object value)
        {
            GetType().GetField(field).SetValue(this, value);
            if (isServer) NetworkManager.Send(netId, field, value);
        }
    }

    public static class NetworkManager
    {
        public static string networkAddress = "127.0.0.1";
        public static int networkPort = 7777;

        static TcpListener listener;
        static TcpClient peer;
        static BinaryWriter writer;
        static readonly ConcurrentQueue<(int, string, object[])> inbox = new ConcurrentQueue<(int, string, object[])>();

        public static bool isServer { get; private set; }
        public static bool isConnected => writer != null;

        // Listens at networkPort (0 picks a free one, written back) and takes the first client.
        public static void StartHost()
        {
            isServer = true;
            listener = new TcpListener(IPAddress.Loopback, networkPort);
            listener.Start();
            networkPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            TcpListener waiting = listener;
            new Thread(() => { try { Attach(waiting.AcceptTcpClient()); } catch (SocketException) { } catch (ObjectDisposedException) { } }) { IsBackground = true }.Start();
        }

        // Connects to the host, trying again for up to ten seconds while it is not up yet.
        public static void StartClient()
        {
            isServer = false;
            for (int i = 0; ; i++)
            {
                try { Attach(new TcpClient(networkAddress, networkPort)); return; }
                catch (SocketException) when (i < 100) { Thread.Sleep(100); }
            }
        }

        static void Attach(TcpClient client)
        {
            client.NoDelay = true;
            peer = client;
            var reader = new BinaryReader(client.GetStream());
            writer = new BinaryWriter(client.GetStream());
            new Thread(() => Receive(reader)) { IsBackground = true }.Start();
        }

        static void Receive(BinaryReader reader)
        {
            try
            {
                while (true)
                {
                    int netId = reader.ReadInt32();
                    string member = reader.ReadString();
                    var args = new object[reader.ReadByte()];
                    for (int i = 0; i < args.Length; i++)
                    {
                        switch (reader.ReadChar())
                        {
                            case 'b': args[i] = reader.ReadBoolean(); break;
                            case 'i': args[i] = reader.ReadInt32(); break;
                            case 'f': args[i] = reader.ReadSingle(); break;
                            default: args[i] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); break;
                        }
                    }
                    inbox.Enqueue((netId, member, args));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        // A message to a peer that is gone is dropped.
        internal static void Send(int netId, string member, params object[] args)
        {
            if (writer == null) return;
            try
            {
                writer.Write(netId);
                writer.Write(member);
                writer.Write((byte)args.Length);
                foreach (object a in args)
                {
                    switch (a)
                    {
                        case bool b: writer.Write('b'); writer.Write(b); break;
                        case int n: writer.Write('i'); writer.Write(n); break;
                        case float f: writer.Write('f'); writer.Write(f); break;
                        case Vector3 v: writer.Write('v'); writer.Write(v.x); writer.Write(v.y); writer.Write(v.z); break;
                    }
                }
                writer.Flush();
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        internal static void Poll()
        {
            while (inbox.TryDequeue(out var m))
            {
                NetworkIdentity target = Engine.Live<NetworkIdentity>().FirstOrDefault(n => n.netId == m.Item1);
                if (target == null) continue;
                foreach (NetworkBehaviour b in target.gameObject.components.OfType<NetworkBehaviour>().ToList())
                    Invoke(b, m.Item2, m.Item3);
            }
        }

        // Runs a command or an RPC by name, or sets a SyncVar.
        internal static void Invoke(NetworkBehaviour b, string member, object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) m.Invoke(b, args);
            else b.GetType().GetField(member)?.SetValue(b, args[0]);
        }

        public static void Shutdown()
        {
            listener?.Stop();
            peer?.Close();
            listener = null;
            peer = null;
            writer = null;
            isServer = false;
            while (inbox.TryDequeue(out _)) { }
        }
    }
}
