// Stand-in for Photon PUN 2 (Photon.Pun, Photon.Realtime, Photon.Chat) and its cloud: one
// in-process server holding one room. Callbacks reach the scripts at the next frame, as PUN's
// network loop would deliver them. Enter, Leave and Reset are the host's side.
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Photon.Realtime;

namespace Photon.Realtime
{
    public class Player { public string NickName; }

    public class Room
    {
        public string Name;
        public byte MaxPlayers;
        internal readonly List<Player> players = new();
        internal int level = -1;
    }

    public class RoomOptions { public byte MaxPlayers; }

    public class TypedLobby { public static readonly TypedLobby Default = new(); }

    public enum DebugLevel { Off, Error, Warning, Info, All }
    public enum ConnectionProtocol { Udp, Tcp }

    public class AppSettings
    {
        public string AppIdChat, AppVersion, FixedRegion, Server;
        public DebugLevel NetworkLogging;
        public ConnectionProtocol Protocol;
        public bool IsBestRegion => string.IsNullOrEmpty(FixedRegion);
        public bool IsDefaultNameServer => string.IsNullOrEmpty(Server);
    }
}

namespace Photon.Chat
{
    public class ChatAppSettings
    {
        public string AppId, AppVersion, FixedRegion, Server;
        public DebugLevel NetworkLogging;
        public ConnectionProtocol Protocol;
    }
}

namespace Photon.Pun
{
    public class PunRPC : Attribute { }

    public enum RpcTarget { All }

    public class ServerSettings { public AppSettings AppSettings = new(); }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    public class PhotonView : Component
    {
        internal Player owner;

        public Player Owner => owner ?? PhotonNetwork.MasterClient;
        public bool IsMine => !PhotonNetwork.IsConnected || Owner == PhotonNetwork.LocalPlayer;

        public void RequestOwnership() => owner = PhotonNetwork.LocalPlayer;

        /// <summary>
        /// Invokes each [PunRPC] method of that name on this object's scripts at once, and only
        /// here; PUN with RpcTarget.All also sends the call to every other player in the room.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            foreach (var b in gameObject.components.OfType<MonoBehaviour>())
            {
                var m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null && m.IsDefined(typeof(PunRPC))) m.Invoke(b, parameters);
            }
        }
    }

    public static class PhotonNetwork
    {
        static Room room;
        public static ServerSettings PhotonServerSettings = new();
        public static Player LocalPlayer = new();
        public static bool IsConnected, AutomaticallySyncScene;
        public static string GameVersion;

        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static Room CurrentRoom => room != null && room.players.Contains(LocalPlayer) ? room : null;
        public static Player MasterClient => CurrentRoom?.players[0];
        public static bool IsMasterClient => MasterClient == LocalPlayer;
        public static Player[] PlayerList => CurrentRoom?.players.ToArray() ?? new Player[0];

        static void Send(Action<MonoBehaviourPunCallbacks> callback) =>
            Engine.network.Add(() => Array.ForEach(Object.FindObjectsOfType<MonoBehaviourPunCallbacks>(), callback));

        public static bool ConnectUsingSettings()
        {
            IsConnected = true;
            Send(c => c.OnConnectedToMaster());
            return true;
        }

        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            // Any room name joins the one existing room here, while PUN joins or creates the room
            // with the given name.
            room ??= new Room { Name = roomName, MaxPlayers = roomOptions.MaxPlayers };
            return Join();
        }

        /// <summary>
        /// A full or missing room returns false with no callback, whereas PUN reports a failed
        /// random join through OnJoinRandomFailed.
        /// </summary>
        public static bool JoinRandomRoom() => room != null && room.players.Count < room.MaxPlayers && Join();

        static bool Join()
        {
            room.players.Add(LocalPlayer);
            Send(c => c.OnJoinedRoom());
            if (AutomaticallySyncScene && room.level >= 0) SceneManager.LoadScene(room.level);
            return true;
        }

        public static void LoadLevel(int levelNumber)
        {
            if (IsMasterClient) room.level = levelNumber;
            SceneManager.LoadScene(levelNumber);
        }

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0) =>
            CurrentRoom == null ? null : Spawn(prefabName, position, rotation, LocalPlayer);

        public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null) =>
            IsMasterClient ? Spawn(prefabName, position, rotation, null) : null;

        static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, Player owner)
        {
            var g = Object.Instantiate((GameObject)Resources.Load(prefabName), position, rotation);
            g.GetComponent<PhotonView>().owner = owner;
            return g;
        }

        public static void Destroy(GameObject targetGo) => Object.Destroy(targetGo);

        public static void DestroyPlayerObjects(Player targetPlayer)
        {
            foreach (var v in Object.FindObjectsOfType<PhotonView>())
                if (v.owner == targetPlayer) Object.Destroy(v.gameObject);
        }

        /// <summary>
        /// No OnLeftRoom callback is sent here, unlike PUN.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (CurrentRoom == null) return false;
            room.players.Remove(LocalPlayer);
            if (room.players.Count == 0) room = null;
            return true;
        }

        public static void Disconnect()
        {
            LeaveRoom();
            IsConnected = false;
        }

        public static void Enter(Player player)
        {
            room.players.Add(player);
            Send(c => c.OnPlayerEnteredRoom(player));
        }

        public static void Leave(Player player)
        {
            room.players.Remove(player);
            Send(c => c.OnPlayerLeftRoom(player));
        }

        public static void Reset()
        {
            room = null;
            IsConnected = AutomaticallySyncScene = false;
            LocalPlayer = new();
            PhotonServerSettings = new();
            Engine.network.Clear();
        }
    }
}
