// Stand-in for the Photon networking library (PUN) and its cloud server. Offline mode works as the
// library does it; online, ConnectUsingSettings reaches a one-client stand-in server (a lobby with
// no rooms, in which CreateRoom makes a new one), whose callbacks arrive in later frames. The host
// can make another player join or leave. RPCs run here on the [PunRPC] methods of the view's object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out var v) ? v : null; }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, MasterClient, AllBuffered }

public struct PhotonMessageInfo { }

public class RoomOptions
{
    public byte MaxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class NetworkingPeer
{
    /// <summary>Set by the host: the stand-in server's round trip, in milliseconds.</summary>
    public int RoundTripTime { get; set; }
}

public class PhotonPlayer
{
    public readonly int ID;
    public string NickName = "";
    public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();
    public PhotonPlayer(int id) { ID = id; }
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable properties)
    {
        foreach (var p in properties) CustomProperties[p.Key] = p.Value;
    }
}

public class PhotonStream
{
    readonly List<object> _data;
    int _read;
    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        _data = incomingData == null ? new List<object>() : incomingData.ToList();
    }
    public bool isWriting { get; private set; }
    public void SendNext(object obj) { _data.Add(obj); }
    public object ReceiveNext() { return _data[_read++]; }
    public object[] ToArray() { return _data.ToArray(); }
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID, ownerId;
    public PhotonPlayer owner { get { return ownerId == 0 ? PhotonNetwork.masterClient : PhotonNetwork.Find(ownerId); } }
    public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient))
            Execute(methodName, parameters);
    }

    /// <summary>Runs an RPC that reached this view: every [PunRPC] method of that name on its object.</summary>
    public void Execute(string methodName, object[] parameters)
    {
        foreach (var b in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            var m = World.Find(b.GetType(), methodName, parameters.Length);
            if (m == null || !m.IsDefined(typeof(PunRPC), true)) continue;
            try { m.Invoke(b, parameters); }
            catch (TargetInvocationException e) { World.Fail(e.InnerException); }
        }
    }

    /// <summary>Writes this view's observed state into a stream, or reads it from one, as the library does between copies.</summary>
    public void SerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        foreach (var b in gameObject.GetComponents<UnityEngine.MonoBehaviour>()) World.Call(b, "OnPhotonSerializeView", stream, info);
    }
}

public static class PhotonNetwork
{
    static bool _offline, _online, _inRoom;
    static int _lastViewId;
    static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();

    /// <summary>Host side: the prefabs that PhotonNetwork.Instantiate makes by name (the engine's Resources).</summary>
    public static readonly Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();
    /// <summary>Host side: how far the stand-in server's clock is ahead of the game's.</summary>
    public static double ServerTimeOffset = 1500;

    public static PhotonPlayer player = new PhotonPlayer(1);
    public static NetworkingPeer networkingPeer = new NetworkingPeer();
    public static bool offlineMode { get { return _offline; } set { _offline = value; } }
    public static bool connected { get { return _offline || _online; } }
    public static bool isMasterClient { get { return _inRoom; } }
    public static PhotonPlayer masterClient { get { return _inRoom ? player : null; } }
    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
    public static double time { get { return _online ? Time.time + ServerTimeOffset : Time.time; } }

    internal static PhotonPlayer Find(int id) { return id == player.ID ? player : others.FirstOrDefault(p => p.ID == id); }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        World.Post(() =>
        {
            _online = true;
            World.Broadcast("OnConnectedToMaster");
            World.Broadcast("OnJoinedLobby");
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        World.Post(() => World.Broadcast("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" }));
        return true;
    }

    public static bool CreateRoom(string roomName) { return CreateRoom(roomName, null, null); }
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        Action join = () =>
        {
            _inRoom = true;
            World.Broadcast("OnCreatedRoom");
            World.Broadcast("OnJoinedRoom");
        };
        if (_offline) join(); else World.Post(join);
        return true;
    }

    public static void Disconnect()
    {
        bool was = connected;
        _offline = _online = _inRoom = false;
        others.Clear();
        if (was) World.Broadcast("OnDisconnectedFromPhoton");
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        return World.Instantiate(PrefabCache[prefabName], position, rotation, go =>
        {
            foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
            {
                view.viewID = player.ID * 1000 + ++_lastViewId;
                view.ownerId = player.ID;
            }
        });
    }

    public static void Destroy(PhotonView view) { Destroy(view.gameObject); }
    public static void Destroy(GameObject go) { UnityEngine.Object.Destroy(go); }

    /// <summary>Host side: another player joins the room, or leaves it.</summary>
    public static PhotonPlayer AddPlayer(string nickName)
    {
        var p = new PhotonPlayer(others.Count + 2) { NickName = nickName };
        others.Add(p);
        World.Broadcast("OnPhotonPlayerConnected", p);
        return p;
    }
    public static void RemovePlayer(PhotonPlayer p)
    {
        others.Remove(p);
        World.Broadcast("OnPhotonPlayerDisconnected", p);
    }

    internal static void Reset()
    {
        _offline = _online = _inRoom = false;
        _lastViewId = 0;
        others.Clear();
        player = new PhotonPlayer(1);
        networkingPeer = new NetworkingPeer();
        ServerTimeOffset = 1500;
    }
}
