/*
 * Runs a networked race from setup to results. Awake picks match parameters and the local user,
 * Start asks PunClient to begin an online or offline game, and the CreateMatch RPC builds the
 * track and spawns players. RegisterPlayer sorts each controller into the human, AI and local
 * lists. On the master client, GameRoutine waits for all expected players, then repeats one Turn
 * coroutine at a time until every player has finished. A CompleteRace RPC then sends the standings
 * to all clients, which show a win screen or return to the menu.
 */
using UnityEngine;
using Photon;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Race : PunBehaviour
{
    // Test
    public GameObject playerPrefab;
    public User localUser;

    // Players
    public List<UserController1> players;
    public List<UserController1> humanPlayers;
    public List<UserController1> aiPlayers;
    public UserController1 localPlayer;
    /// <summary>
    /// Builds a new list ordered by points, highest first, by repeatedly taking the best remaining
    /// player. Because of &gt;=, a tie goes to the later entry: points [5, 3, 5] give the third
    /// player, then the first, then the second. A null or empty players list yields an empty list.
    /// </summary>
    public List<UserController1> PlayersInOrder
    {
        get
        {
            List<UserController1> ordered = new List<UserController1>();
            
            if (players != null && players.Count > 0)
            {
                List<UserController1> source = new List<UserController1>(players);
                for (int i = 0; i < players.Count; i++)
                {
                    // Seeds the search with the first remaining player so that a single leftover
                    // player is still added.
                    UserController1 p = source[0];
                    for (int j = 1; j < source.Count; j++)
                    {
                        if (source[j].points >= p.points)
                        {
                            p = source[j];
                        }
                    }
                    ordered.Add(p);
                    source.Remove(p);
                }
            }
            return ordered;
        }
    }

    // Tracking
    public int turnCount { get; private set; }

    // Track
    public MatchParameters matchParameters { get; private set; }
    public Track track { get; private set; }
    bool isTutorial;
        
    // End conditions
    public bool EndConditionsMet
    {
        // True only when every player is Finished, so an empty players list also counts as ended.
        get
        {
            foreach (UserController1 p in players)
            {
                if (p.state != PlayerState.Finished)
                {
                    return false;
                }
            }

            return true;
        }
    }


    #region Singleton
    private Coroutine turn;

    static Race race;
    public static Race instance
    {
        // Finds the scene's Race on first use and caches it. If there is none, it logs a warning
        // and returns null, and it searches again on the next call.
        get
        {
            if (race == null)
            {
                race = FindObjectOfType<Race>();
                if (race == null)
                {
                    Debug.LogWarning("There must be at least one race item in the scene.");
                }
            }

            return race;
        }
    }
    #endregion

    #region Initialization
    public void Awake()
    { 
        humanPlayers = new List<UserController1>();
        aiPlayers = new List<UserController1>();
        players = new List<UserController1>();
        turnCount = 1;
        // With no GameManager the scene was started on its own. It creates the Audio prefab under
        // this object and uses random test parameters and a random user.
        if (GameManager.Instance == null)
        {
            Instantiate(Resources.Load("Audio"), Vector3.zero, Quaternion.identity, transform);
            // Debug: We are starting the race with a random match parameter instead of loading one in the lobby
            matchParameters = MatchParameters.Test(false);
            // We create a random user for testing
            localUser = User.Random();
        }
        else
        {
            matchParameters = Game.instance.match.parameters;
            localUser = Game.instance.user;
            // The tutorial runs only in the first race. The setting is marked as played
            // immediately, so later races skip it.
            if (!GameManager.Instance.gameSettings.tutorialPlayed)
            {
                isTutorial = true;
                GameManager.Instance.gameSettings.tutorialPlayed = true;
            }
        }
    }

    public void Start()
    {
        if (matchParameters.isOnlineMatch)
        {
            PunClient.Instance.StartOnlineGame();
        }
        else
        {
            PunClient.Instance.StartOfflineGame();
        }
        
    }

    /// <summary>
    /// Each client that receives this RPC rebuilds the track from the JSON and spawns its own local
    /// player. Only the master client adds AI players and starts the race.
    /// </summary>
    [PunRPC]
    public void CreateMatch(string parametersJson)
    {
        matchParameters = MatchParameters.FromJson(parametersJson);
        track = Track.New(matchParameters);
        TerrainGenerator.instance.Draw(track);
        CreatePlayer(localUser);

        // The AI count is playerCount minus ROOM_MAX_PLAYER_COUNT. For example, 6 and 4 give 2 AI
        // players, and a zero or negative difference gives none.
        if (PhotonNetwork.isMasterClient)
        {
            // Create a bunch of ai
            for (int i = 0; i < instance.matchParameters.playerCount - PunClient.Instance.ROOM_MAX_PLAYER_COUNT; i++)
            {
                CreatePlayer(User.CreateAi(instance.matchParameters.AverageChallengeDifficulty));
            }
            StartRace();
        }  
    }

    private void CreatePlayer(User newUser)
    {
        string userJson = newUser.ToJson();
        GameObject player = PhotonNetwork.Instantiate("Player", new Vector3(0, 0, 0), Quaternion.identity, 0);
        // Init is sent AllBuffered so clients that join later still receive the user data for this
        // player.
        player.GetComponent<UserController1>().photonView.RPC("Init", PhotonTargets.AllBuffered, userJson);
    }
    #endregion

    public void StartRace()
    {
        EventManager.TriggerEvent(GameEvent.RefreshUi);
        EventManager.TriggerEvent(GameEvent.StartGame);
        StartCoroutine(GameRoutine());
    }

    /// <summary>
    /// Returns the controller's index in players, which is set by the order of registration.
    /// </summary>
    public int RegisterPlayer(UserController1 controller)
    {
        players.Add(controller);
        int value = players.Count - 1;
        if (!controller.isAi)
        {
            humanPlayers.Add(controller);
            if (controller.isLocal)
            {
                localPlayer = controller;
                Arena.Instance.Init(controller);
            }
        }
        else
        {
            aiPlayers.Add(controller);
        }
        return value;
    }

    #region rpc functions
    /// <summary>
    /// Waits until all the players are in the scene and have started their first turn
    /// </summary>
    private IEnumerator GameRoutine()
    {
        Debug.Log("Starting race!");

        // playerCount includes AI, so this waits for every human and AI controller to register.
        yield return new WaitUntil(() => { return players.Count >= matchParameters.playerCount; });
        Debug.Log("All players in game.");

        // Before the first turn, every player must report TurnCompleted or Finished.
        yield return new WaitUntil(() => { return TurnComplete(players); });
        Debug.Log("All players are initialized.  Starting turns.");

        photonView.RPC("DisableLoadingScreen", PhotonTargets.AllBuffered);
        
        if(isTutorial)
        {
            Tutorial.instance.ActivateTutorial();
        }

        // Calls PlayTurn once per frame. PlayTurn starts a new Turn only after the previous one
        // has cleared the turn field, so turns never overlap.
        while (!EndConditionsMet)
        {
            PlayTurn();
            yield return null;
        }

        // The standings are built from points and sent AllBuffered, so every client, including
        // late ones, runs the end sequence.
        photonView.RPC("CompleteRace", PhotonTargets.AllBuffered, MatchResult.Create(PlayersInOrder, localUser.id, false));
    }

    [PunRPC]
    public void DisableLoadingScreen()
    {
        if (GameManager.Instance != null)
        {
            LoadingScreen.instance.Hide();
        }
        AudioManager.instance.PlayGameMusic();
    }

    public void PlayTurn()
    {
        // Only the master client drives turns.
        if (PhotonNetwork.isMasterClient && turn == null)
        {
            Debug.Log("Turn started");
            turn = StartCoroutine(Turn());
        }
    }

    private IEnumerator Turn()
    {
        yield return new WaitUntil(() => { return (players.Count >= matchParameters.playerCount); });
        Debug.Log("All players in game.");

        // Ready the players
        ReadyPlayers(players);
        // The Untap RPC must move each player to ReadyForNewTurn before any player acts.
        yield return new WaitUntil(() => { return PlayersReady(players); });
        Debug.Log("All players ready.");

        yield return new WaitUntil(() => { return PlayersReady(humanPlayers); });
        Debug.Log("Human players ready. (" + humanPlayers.Count + ")");

        TakeTurn(humanPlayers);
        
        yield return new WaitUntil(() => { return TurnComplete(humanPlayers); });
        Debug.Log("Human players turn complete.");

        // AI players act only after every human has completed the turn or finished.
        TakeTurn(aiPlayers);

        Debug.Log("Ai players turn started.");
        yield return new WaitUntil(() => { return TurnComplete(aiPlayers); });
        Debug.Log("Ai players ready.");
        // Clearing the handle lets the next PlayTurn call start a new turn.
        turn = null;
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Returns true when every listed player is Finished, and also for an empty list.
    /// </summary>
    private bool RaceComplete(List<UserController1> selectedPlayers)
    {
        foreach (UserController1 p in selectedPlayers)
        {
            if (p.state == PlayerState.Finished)
            {
                continue;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    private bool PlayersReady(List<UserController1> selectedPlayers)
    {
        foreach (UserController1 p in selectedPlayers)
        {
            // Finished players count as ready so they never stall a turn.
            if (p.state == PlayerState.ReadyForNewTurn || p.state == PlayerState.Finished)
            {
                continue;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    private bool TurnComplete(List<UserController1> selectedPlayers)
    {
        foreach (UserController1 p in selectedPlayers)
        {
            if (p.state == PlayerState.TurnCompleted || p.state == PlayerState.Finished)
            {
                continue;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    private void TakeTurn(List<UserController1> selectedPlayers)
    {
        foreach (UserController1 p in selectedPlayers)
        {
            // StartTurn goes to all clients, and finished players receive it too.
            p.photonView.RPC("StartTurn", PhotonTargets.All);
        }
    }

    private void ReadyPlayers(List<UserController1> selectedPlayers)
    {
        foreach (UserController1 p in selectedPlayers)
        {
            p.photonView.RPC("Untap", PhotonTargets.All);
        }
    }

    [PunRPC]
    public void CompleteRace(MatchResult result)
    {
        // Stops GameRoutine and any running Turn on this client before the end sequence begins.
        StopAllCoroutines();
        StartCoroutine(EndRace(result));
    }

    private IEnumerator EndRace(MatchResult result)
    {
        AudioManager.instance.PlayVictoryMusic();
        // Waits two seconds of victory music before showing the result.
        yield return new WaitForSeconds(2);
        if (WinScreen.instance != null)
        {
            WinScreen.instance.Show(result);
        }
        else
        {
            ReturnToMenu(result);
        }
    }

    public void ReturnToMenu(MatchResult result)
    {
        // Without a Game object, as in a scene started on its own, the result is only logged.
        if (Game.instance != null)
        {
            Game.instance.EndMatch(result);
        }
        else
        {
            Debug.Log("Game is finished.");
        }
    }
    #endregion

    public void QuitRace()
    {
        // Moves the local player to last place and marks the result as a forfeit. For example, the
        // order [A, local, B] becomes [A, B, local].
        List<UserController1> forfeitOrder = PlayersInOrder;
        for (int i = 0; i < forfeitOrder.Count; i++)
        {
            if (forfeitOrder[i].isLocal)
            {
                forfeitOrder.RemoveAt(i);
                break;
            }
        }
        forfeitOrder.Add(localPlayer);
        MatchResult result = MatchResult.Create(forfeitOrder, localUser.id, true);
        ReturnToMenu(result);
    }
}
