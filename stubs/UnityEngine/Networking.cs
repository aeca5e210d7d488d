// Stand-in for UNet (UnityEngine.Networking) in one process: this process is server, client or both; spawning gives net ids and the start callbacks; [Command] and [ClientRpc] methods run where they are called; NetworkWriter/NetworkReader really encode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        internal Networking.NetState m_Net;
    }
}

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerAttribute : Attribute { }

    public struct NetworkInstanceId
    {
        readonly uint m_Value;
        public NetworkInstanceId(uint value) { m_Value = value; }
        public uint Value { get { return m_Value; } }
        public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2) { return c1.m_Value == c2.m_Value; }
        public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2) { return c1.m_Value != c2.m_Value; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId other && other == this; }
        public override int GetHashCode() { return (int)m_Value; }
        public override string ToString() { return m_Value.ToString(); }
    }

    /// <summary>A client's connection. The host's own client is the local one; any other stands for a remote player.</summary>
    public class NetworkConnection
    {
        static int s_NextId;
        /// <summary>
        /// Ids count up from 0 over the whole run, never reset, so the host's own connection is 0
        /// only if made first; UNet always gives it 0.
        /// </summary>
        public readonly int connectionId = s_NextId++;
    }

    internal class NetState
    {
        internal NetworkInstanceId netId;
        internal bool isServer, isClient, isLocalPlayer, hasAuthority, sceneObject;
        internal NetworkConnection owner;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Flags live on the GameObject here and need no NetworkIdentity component, which UNet
        /// requires; before spawning every flag reads false and netId reads 0.
        /// </summary>
        NetState net { get { return gameObject.m_Net ?? new NetState(); } }
        public NetworkInstanceId netId { get { return net.netId; } }
        public bool isServer { get { return net.isServer; } }
        public bool isClient { get { return net.isClient; } }
        public bool isLocalPlayer { get { return net.isLocalPlayer; } }
        public bool hasAuthority { get { return net.hasAuthority; } }
        public NetworkConnection connectionToClient { get { return net.owner; } }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }

    public static class NetworkServer
    {
        static uint s_NextId;
        static readonly Dictionary<NetworkInstanceId, GameObject> s_Spawned = new Dictionary<NetworkInstanceId, GameObject>();
        internal static NetworkConnection s_LocalConnection;

        public static bool active { get; internal set; }

        internal static void Reset()
        {
            active = NetworkClient.active = false;
            s_Spawned.Clear();
            s_LocalConnection = null;
        }

        internal static void Forget(GameObject go)
        {
            if (go.m_Net != null) s_Spawned.Remove(go.m_Net.netId);
        }

        public static void Spawn(GameObject obj) { Spawn(obj, null, false); }
        public static bool SpawnWithClientAuthority(GameObject obj, NetworkConnection conn) { Spawn(obj, conn, false); return true; }
        /// <summary>
        /// playerControllerId is ignored here; in UNet it picks the player's slot on the
        /// connection.
        /// </summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            Spawn(player, conn, true);
            return true;
        }
        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            return s_Spawned.TryGetValue(netId, out var go) && go ? go : null;
        }

        /// <summary>Gives the object a net id and runs its start callbacks: server, client, local player, authority.</summary>
        static void Spawn(GameObject obj, NetworkConnection owner, bool player)
        {
            bool local = owner != null && owner == s_LocalConnection;
            var net = obj.m_Net = new NetState
            {
                netId = new NetworkInstanceId(++s_NextId),
                isServer = active,
                owner = owner,
                isLocalPlayer = player && local,
                hasAuthority = owner == null ? active : local && NetworkClient.active,
            };
            s_Spawned[net.netId] = obj;
            // Behaviours on children, inactive ones too, get the callbacks; UNet calls only those
            // on the object that holds the NetworkIdentity.
            var behaviours = obj.GetComponentsInChildren<NetworkBehaviour>(true);
            if (net.isServer) foreach (var nb in behaviours) nb.OnStartServer();
            StartClient(obj);
        }

        static void StartClient(GameObject obj)
        {
            var net = obj.m_Net;
            if (!NetworkClient.active || net.isClient) return;
            net.isClient = true;
            var behaviours = obj.GetComponentsInChildren<NetworkBehaviour>(true);
            foreach (var nb in behaviours) nb.OnStartClient();
            if (net.isLocalPlayer) foreach (var nb in behaviours) nb.OnStartLocalPlayer();
            if (net.hasAuthority) foreach (var nb in behaviours) nb.OnStartAuthority();
        }

        /// <summary>The scene's networked objects are spawned when the server starts.</summary>
        internal static void SpawnSceneObjects()
        {
            foreach (var go in EngineHost.LiveObjects().Where(g => g.GetComponent<NetworkBehaviour>() != null && g.m_Net == null).ToArray())
            {
                Spawn(go, null, false);
                go.m_Net.sceneObject = true;
            }
        }

        internal static void StartClients()
        {
            foreach (var go in s_Spawned.Values.ToArray()) StartClient(go);
        }

        /// <summary>Stopping removes what was spawned at run time and takes the scene's objects off the network.</summary>
        internal static void Stop()
        {
            foreach (var go in s_Spawned.Values.ToArray())
            {
                if (go.m_Net.sceneObject) go.m_Net = null;
                else Object.Destroy(go);
            }
            Reset();
        }
    }

    public class NetworkClient
    {
        public static bool active { get; internal set; }
        /// <summary>
        /// Always 0 in this stub; UNet reports the measured round-trip time in milliseconds.
        /// </summary>
        public int GetRTT() { return 0; }
    }

    public class NetworkMatch { }

    public class NetworkManager : MonoBehaviour
    {
        [SerializeField] GameObject m_PlayerPrefab;
        public NetworkClient client;
        public NetworkMatch matchMaker;
        public GameObject playerPrefab { get { return m_PlayerPrefab; } }

        public NetworkClient StartHost()
        {
            NetworkServer.active = true;
            OnStartHost();
            NetworkServer.SpawnSceneObjects();
            var c = StartClient();
            NetworkServer.s_LocalConnection = new NetworkConnection();
            OnServerAddPlayer(NetworkServer.s_LocalConnection, 0);
            return c;
        }

        public bool StartServer()
        {
            NetworkServer.active = true;
            NetworkServer.SpawnSceneObjects();
            return true;
        }

        public NetworkClient StartClient()
        {
            NetworkClient.active = true;
            client = new NetworkClient();
            OnStartClient(client);
            NetworkServer.StartClients();
            return client;
        }

        public void StopHost()
        {
            OnStopHost();
            NetworkServer.Stop();
            client = null;
        }

        public virtual void OnStartHost() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopHost() { }
        /// <summary>
        /// Empty here; UNet's base version instantiates playerPrefab and calls
        /// AddPlayerForConnection, so a manager that does not override it gets no player in this
        /// stub.
        /// </summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }
    }

    public class NetworkWriter
    {
        readonly MemoryStream m_Stream = new MemoryStream();
        readonly BinaryWriter m_Writer;
        public NetworkWriter() { m_Writer = new BinaryWriter(m_Stream); }
        public byte[] ToArray() { return m_Stream.ToArray(); }

        public void Write(int value) { m_Writer.Write(value); }
        public void Write(float value) { m_Writer.Write(value); }
        public void Write(string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value ?? "");
            WritePackedUInt32((uint)bytes.Length);
            m_Writer.Write(bytes);
        }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }
        public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
        /// <summary>Seven bits a byte, low bits first; the high bit says more follow.</summary>
        public void WritePackedUInt32(uint value)
        {
            // UNet packs differently, fitting values up to 240 in one byte and letting a larger
            // first byte tell how many follow, so these bytes round-trip only with this
            // NetworkReader; 300 goes out here as 0xAC 0x02.
            do
            {
                byte b = (byte)(value & 0x7F);
                value >>= 7;
                m_Writer.Write(value != 0 ? (byte)(b | 0x80) : b);
            } while (value != 0);
        }
    }

    public class NetworkReader
    {
        readonly BinaryReader m_Reader;
        public NetworkReader(byte[] buffer) { m_Reader = new BinaryReader(new MemoryStream(buffer)); }

        public int ReadInt32() { return m_Reader.ReadInt32(); }
        public float ReadSingle() { return m_Reader.ReadSingle(); }
        public string ReadString() { return Encoding.UTF8.GetString(m_Reader.ReadBytes((int)ReadPackedUInt32())); }
        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }
        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
        public Quaternion ReadQuaternion() { return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = m_Reader.ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
        }
    }
}
