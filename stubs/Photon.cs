// Stand-in for the Photon PUN game server and client. Nothing crosses a network: rooms exist in
// this process only, this client creates and is master of its room, and nobody else ever joins.
// An RPC runs the [PunRPC] method of that name on the view's object at once.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonView : MonoBehaviour
{
    /// <summary>Every view in this process was made by this client.</summary>
    public bool isMine { get { return true; } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) { return; }
        foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList())
        {
            MethodInfo method = Host.FindMethod(b.GetType(), methodName, parameters.Length);
            if (method == null || method.GetCustomAttribute<PunRPC>() == null) { continue; }
            try { method.Invoke(b, parameters); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}

public static class PhotonNetwork
{
    public static bool offlineMode;
    public static bool isMasterClient { get; private set; }
    public static bool inRoom { get; private set; }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        Debug.Log("Photon: connected (version " + gameVersion + ").");
        Callback(b => b.OnConnectedToMaster());
        return true;
    }

    /// <summary>Fails: no other client is there to have opened a room.</summary>
    public static bool JoinRandomRoom()
    {
        Debug.Log("Photon: no open room to join.");
        Callback(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
        return true;
    }

    public static bool CreateRoom(string roomName)
    {
        inRoom = true;
        isMasterClient = true;
        Debug.Log("Photon: created room " + (roomName ?? "(random name)") + (offlineMode ? " offline." : "."));
        Callback(b => b.OnCreatedRoom());
        Callback(b => b.OnJoinedRoom());
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        return (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
    }

    private static void Callback(Action<Photon.PunBehaviour> call)
    {
        foreach (Photon.PunBehaviour b in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>()) { call(b); }
    }
}

namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
    }
}
