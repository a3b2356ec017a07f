/*
 * Both start methods lead to OnJoinedRoom: offline mode creates a local room directly, while
 * online mode connects, tries a random room and creates one when none can be joined.
 * ROOM_MAX_PLAYER_COUNT is set by each start method and only logged in this class. Rooms are
 * created with a null name, so Photon assigns one.
 */
using Photon;
using UnityEngine;

/// <summary>
/// Starts the race's room: offline with one human seat, or online in a room of two seats. Once in
/// the room the master sends Race's CreateMatch.
/// </summary>
public class PunClient : PunBehaviour
{
    public int ROOM_MAX_PLAYER_COUNT = 1;

    private static PunClient punClient;
    public static PunClient Instance
    {
        get
        {
            if (punClient == null)
            {
                punClient = FindObjectOfType<PunClient>();
                if (punClient == null)
                {
                    Debug.Log("You must have at least one pun client in the scene.");
                }
            }
            return punClient;
        }
    }

    public void StartOfflineGame()
    {
        ROOM_MAX_PLAYER_COUNT = 1;
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom(null);
    }

    public void StartOnlineGame()
    {
        ROOM_MAX_PLAYER_COUNT = 2;
        PhotonNetwork.offlineMode = false;
        // The string is the game version; clients with different versions are kept apart.
        PhotonNetwork.ConnectUsingSettings("1");
    }

    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        PhotonNetwork.CreateRoom(null);
    }

    public override void OnJoinedRoom()
    {
        Debug.Log("Joined a room of " + ROOM_MAX_PLAYER_COUNT + " seats.");
        if (PhotonNetwork.isMasterClient)
        {
            // AllBuffered keeps the call in the room's buffer, so a client that joins later also
            // runs CreateMatch with the master's parameters.
            Race.instance.photonView.RPC("CreateMatch", PhotonTargets.AllBuffered, Race.instance.matchParameters.ToJson());
        }
    }
}
