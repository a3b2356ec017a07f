/*
 * Runs a 7-by-5 match-three board as a state machine driven by one coroutine that Init starts.
 * Each pass refills the top row and lets gems fall toward row 0, repeating until nothing moves. It
 * then finds runs of three or more, clears them and refills again until no runs remain. From the
 * second pass on, several steps set isPaused, fire events or call the controller, then wait until
 * isPaused is cleared. In the Ready state, drag input walks a selection one slot at a time and
 * executes a Move between consecutive slots, while a turn timer that only drains during drags ends
 * the turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class Arena : MonoBehaviour {
    /// <summary>
    /// Set true by the coroutine just before it waits; the coroutine spins frame by frame until
    /// some other code sets it back to false.
    /// </summary>
    public bool isPaused { get; set; }
    /// <summary>
    /// False from Awake; while false the Ready state reads no input, so the board sits idle.
    /// </summary>
    public bool isInteractable { get; set; }
    public UserController1 controller { get; private set; }

    public ArenaState state { get; private set; }

    /// <summary>
    /// Cache for Instance, filled on first access by a scene search.
    /// </summary>
    private static Arena arena;
    public UnityEvent cleanUpReadyEvents;
    public UnityEvent applyMatchesEvents;
    public UnityEvent endTurnEvents;

    /// <summary>
    /// Grid size: x indexes columns 0 to 6 and y indexes rows 0 to 4, with gems falling toward y 0
    /// and spawning in row 4.
    /// </summary>
    public const int arenaSizeX = 7;
    public const int arenaSizeY = 5;
    /// <summary>
    /// Turn budget in seconds; ReadInput drains it four times faster than real time.
    /// </summary>
    public const float turnTime = 20;

    /// <summary>
    /// Board contents indexed [x, y]; a null entry is an empty slot.
    /// </summary>
    private Gem[,] gems;
    /// <summary>
    /// Copy of the last non-empty match set, handed out and emptied by GetMatches.
    /// </summary>
    private List<Gem> matches;
    /// <summary>
    /// Result of the latest MatchGems call, consumed by ClearGems in CleanUp and cleared
    /// afterwards.
    /// </summary>
    private List<Gem> gemMatches;
    private float turnTimer = 0;
    private int turnCount = 0;
    private int turnMatchCount = 0;
    /// <summary>
    /// Starts at 0, so the first Spawning step creates gems at once.
    /// </summary>
    private float spawnTimer;

    /// <summary>
    /// inputActive holds while a drag continues, inputEnded is set by StopInput, and movesExecuted
    /// records whether the drag moved any gem; Ready reads all three to decide whether the turn
    /// ends.
    /// </summary>
    private bool inputActive = false;
    private bool inputEnded = false;
    private bool movesExecuted = false;
    private Location inputLocationNow;
    private Location inputLocationLast;

    /// <summary>
    /// turnCount goes from 0 to 1 at the end of the first pass, so the initial fill and its
    /// cascades run without pauses, events or feedback text.
    /// </summary>
    public bool InitComplete { get { if (turnCount == 0) { return false; } else { return true; } } }

    #region PROPERTIES
    public static Arena Instance {
        get {
            if (arena == null) {
                arena = FindObjectOfType<Arena>();
            }

            return arena;
        }
    }
    public bool SetupPhase { get { if (turnCount==0) { return true; } else { return false; } } }
    public ArenaState State { get { return state; } }
    /// <summary>
    /// Fraction of the turn budget left: a turnTimer of 15 gives 15 / 20 = 0.75.
    /// </summary>
    public float timeLeft { get { return turnTimer / turnTime; } }
    /// <summary>
    /// Reduces to turnCount * 20 + (20 - turnTimer); with turnCount 2 and turnTimer 15 that is 40 +
    /// 5 = 45 seconds.
    /// </summary>
    public System.TimeSpan elapsedRace { get { float secondsElapsed = turnCount * turnTime + (turnTime - timeLeft * turnTime); return System.TimeSpan.FromSeconds(secondsElapsed); } }
    public bool containsMatches { get { if (matches != null && matches.Count > 0) { return true; } else { return false; } } }
    public int TurnMatchCount { get { return turnMatchCount; } }
    /// <summary>
    /// True when every non-null gem reports InPlace, including when the grid is empty; Matching
    /// waits on this so runs are checked only after all movement has finished.
    /// </summary>
    public bool GemsInPosition {
        get {
            for(int x=0; x< gems.GetLength(0); x++)
            {
                for (int y = 0; y < gems.GetLength(1); y++) 
                {
                    Gem gem = gems[x,y];
                    if (gem != null)
                    {
                        if (!gem.InPlace) { return false; }
                    }
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Random.Range with int arguments excludes its maximum, so x lands in 0 to 6 and y in 0 to 4.
    /// </summary>
    public static Location RandomSlot { get { return new Location(Random.Range(0, arenaSizeX), Random.Range(0, arenaSizeY)); } }
    #endregion
    
    public void Awake()
    {
        isInteractable = false;
    }

    /// <summary>
    /// Must run before anything touches the grid: it stores the controller, allocates an empty
    /// board and starts the state machine.
    /// </summary>
    public void Init(UserController1 localPlayer)
    {
        controller = localPlayer;
        gems = new Gem[arenaSizeX,arenaSizeY];

        ChangeStatus(ArenaState.Setup);

        StartCoroutine(TurnPhaseUpdate());
    }

    /// <summary>
    /// Each loop iteration handles the current state once and then yields to the end of the frame,
    /// so there is at most one transition per frame; a wait on isPaused inside a state holds all
    /// later steps.
    /// </summary>
    private IEnumerator TurnPhaseUpdate()
    {
        while(state != ArenaState.Finished)
        {
            switch (State)
            {
                case ArenaState.Setup:
                    ChangeStatus(ArenaState.TurnStart);
                    break;

                case ArenaState.TurnStart:
                    StartTurn();
                    ChangeStatus(ArenaState.Spawning);
                    break;
                
                case ArenaState.Spawning:
                    if (spawnTimer <= 0)
                    {
                        SpawnGems();
                        ChangeStatus(ArenaState.Moving);

                        // Later refills are spaced at least 0.1 s apart, counted down by deltaTime
                        // over the following frames.
                        spawnTimer = 0.1f;
                    }
                    else
                    {
                        spawnTimer -= Time.deltaTime;
                    }
                    break;
                
                case ArenaState.Moving:
                    // MoveGems settles the array at once; if anything fell, top-row slots may have
                    // emptied, so the flow returns to Spawning. A column therefore refills one gem
                    // per Spawning and Moving round.
                    bool gemsMoved = MoveGems();

                    if (gemsMoved) { ChangeStatus(ArenaState.Spawning); }
                    else { ChangeStatus(ArenaState.Matching); }
                    break;
                
                case ArenaState.Matching:

                    // The state stays in Matching across frames until every gem has finished
                    // moving.
                    if(GemsInPosition)
                    {
                        gemMatches = MatchGems();

                        if (gemMatches.Count > 0)
                        {
                            matches = new List<Gem>(gemMatches);

                            // The count is of gems, not runs: an L shape of two three-gem runs
                            // sharing a corner adds 5.
                            turnMatchCount += matches.Count;

                            ChangeStatus(ArenaState.ShowMatches);
                        }
                        else
                        {
                            // With no runs left the cascade is over, so matches is emptied,
                            // feedback is shown and the turn moves on.
                            matches = new List<Gem>();
                            PlayFeedBackText();
                            ChangeStatus(ArenaState.ApplyMatches);
                        }
                    }
                    break;

                case ArenaState.ShowMatches:
                    ChangeStatus(ArenaState.CleanUp);
                    break;

                case ArenaState.CleanUp:
                    // After the first pass the controller is told the move ended, and the gems
                    // stay on the board until isPaused is cleared.
                    if (InitComplete)
                    {
                        isPaused = true;
                        controller.EndMove();
                        while (isPaused)
                        {
                            yield return null;
                        }
                    }


                    // Clearing leaves holes that Spawning and Moving refill, after which the new
                    // board is matched again.
                    bool isComplete = ClearGems(gemMatches);
                    if (isComplete)
                    {
                        gemMatches.Clear();
                        ChangeStatus(ArenaState.Spawning);
                    }
                    break;

                case ArenaState.ApplyMatches:
                    if (InitComplete)
                    {
                        isPaused = true;
                        applyMatchesEvents.Invoke();
                        controller.EmptyParts();
                        while (isPaused)
                        {
                            yield return null;
                        }
                    }

                    ChangeStatus(ArenaState.TurnEnd);
                    break;
                
                case ArenaState.TurnEnd:
                    if (InitComplete)
                    {
                        isPaused = true;
                        endTurnEvents.Invoke();
                        while (isPaused)
                        {
                            yield return null;
                        }
                    }

                    // The first increment makes InitComplete true, which switches on the pauses
                    // and events in later passes.
                    turnCount++;

                    ChangeStatus(ArenaState.Ready);
                    break;
                
                // A finished drag ends the turn only if it executed a move or the timer ran out; a
                // drag with no moves resets the flags and keeps the board in Ready.
                case ArenaState.Ready:
                    if (isInteractable)
                    {
                        UpdateInput();
                        if (!inputActive && inputEnded)
                        {
                            if(movesExecuted || turnTimer <= 0)
                            {
                                ResetInput();
                                ChangeStatus(ArenaState.TurnStart);
                            }
                            else
                            {
                                ResetInput();
                                ChangeStatus(ArenaState.Ready);
                            }
                        }
                    }
                    break;

                case ArenaState.Finished:
                    break;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    #region ACTIONS
    /// <summary>
    /// Swaps the two array entries and sends both gems to their new slots; it logs and does nothing
    /// for the same slot, and does nothing if either slot is empty.
    /// </summary>
    public void MoveGem(Location start, Location end)
    {
        if (end.x == start.x && end.y == start.y) {
            Debug.Log("Illegal move");
            return;
        }

        Gem gem1 = gems[start.x, start.y];
        Gem gem2 = gems[end.x, end.y];
        if (gem1 != null && gem2 != null) {
            gems[start.x, start.y] = gem2;
            Location loc1 = new Location(start.x, start.y);
            gem2.MoveTo(loc1);

            gems[end.x, end.y] = gem1;
            Location loc2 = new Location(end.x, end.y);
            gem1.MoveTo(loc2);
        }
    }

    /// <summary>
    /// Sends each gem to the other's world position and slot through JumpTo, but leaves the gems
    /// array unchanged.
    /// </summary>
    public void SwapGems(Location loc1, Location loc2)
    {
        Gem gem1 = gems[loc1.x, loc1.y];
        Gem gem2 = gems[loc2.x, loc2.y];

        gem1.JumpTo(SlotToWorldPosition(loc2), loc2);
        gem2.JumpTo(SlotToWorldPosition(loc1), loc1);
    }

    /// <summary>
    /// Clamps the target so out-of-range coordinates land on the nearest edge slot, for example (9,
    /// -1) becomes (6, 0), and destroys any gem already there with no delay before creating the new
    /// one.
    /// </summary>
    public void InsertGem(Location loc,GemType type)
    {
        int xLimit = Mathf.Clamp(loc.x, 0, arenaSizeX - 1);
        int yLimit = Mathf.Clamp(loc.y, 0, arenaSizeY - 1);
        if (gems[xLimit, yLimit] != null)
        {
            DestroyGem(gems[xLimit, yLimit],0);
        }
        Location location = new Location(xLimit, yLimit);
        Vector3 position = SlotToWorldPosition(xLimit, yLimit);
        gems[xLimit, yLimit] = GemFactory.Create(location, position, type);
        Effects.instance.PlayEffect1(gems[xLimit, yLimit].transform.position,Assets.instance.Color(type));
    }

    public void DestroyGem(Gem targetGem, float timer=0.5f)
    {
        targetGem.DestroyGem(timer);
    }

    /// <summary>
    /// Returns a copy and empties the stored list, so each match set is handed out once.
    /// </summary>
    public List<Gem> GetMatches()
    {
        List<Gem> toReturn = new List<Gem>(this.matches);
        matches.Clear();
        return toReturn;
    }
    #endregion
    #region LOGIC
    /// <summary>
    /// Fills only the empty slots of the top row with random gems; the state machine ignores the
    /// return value.
    /// </summary>
    private bool SpawnGems()
    {
        bool TileCreted = false;
        for(int x=0; x < arenaSizeX; x++)
        {
            if (gems[x, arenaSizeY-1] == null)
            {
                Location location = new Location(x, arenaSizeY-1);
                Vector3 position = SlotToWorldPosition(x, arenaSizeY-1);
                gems[x, arenaSizeY-1] = GemFactory.CreateRandom(location, position);
                TileCreted = true;
            }
        }
        return TileCreted;
    }

    /// <summary>
    /// Thresholds are checked from the highest down, so 12 matched gems show the third message, and
    /// fewer than 3 show nothing.
    /// </summary>
    private void PlayFeedBackText()
    {
        if (!InitComplete) { return; }

        if (TurnMatchCount>=30) { Effects.instance.PlayText(new Vector3(3,3,-1), "OFFROAD FEVER!"); }
        else if (TurnMatchCount >= 20) { Effects.instance.PlayText(new Vector3(3, 3, -1), "Outstanding!"); }
        else if (TurnMatchCount >= 9) { Effects.instance.PlayText(new Vector3(3, 3, -1), "Radical!"); }
        else if (TurnMatchCount >= 3) { Effects.instance.PlayText(new Vector3(3, 3, -1), "Nice!"); }
    }

    private void ChangeStatus(ArenaState targetState)
    {
        if (state != targetState)
        {
            state = targetState;
        }
    }

    /// <summary>
    /// Refills the budget to 20 seconds and zeroes the match count at the start of every turn.
    /// </summary>
    private void StartTurn()
    {
        turnTimer = turnTime;
        turnMatchCount = 0;
    }

    /// <summary>
    /// Each pass drops a gem by one row wherever the slot below it is empty, and passes repeat
    /// until one moves nothing. A lone gem at y 4 over an empty column takes four passes to reach y
    /// 0. Visual movement starts through MoveTo while the array is already final.
    /// </summary>
    private bool MoveGems()
    {
        bool GemsMoved = false;
        bool gemCanFallDown = true;
        while(gemCanFallDown)
        {
            gemCanFallDown = false;
            for (int x = 0; x < arenaSizeX; x++)
            {
                for(int y=0; y < (arenaSizeY-1); y++)
                {
                    if(gems[x,y]==null && gems[x, y+1] != null)
                    {
                        gems[x, y] = gems[x, y+1];
                        gems[x, y+1] = null;
                        gems[x, y].MoveTo(new Location(x, y));
                        gemCanFallDown = true;
                        GemsMoved = true;
                    }
                }
            }
        }
        return GemsMoved;
    }

    private bool UpdateGems()
    {
        bool gemsInPlace = true;
        for (int y = 0; y < arenaSizeY; y++)
        {
            for (int x = 0; x < arenaSizeX; x++)
            {
                Gem gem = gems[x, y];
                if(gem != null)
                {
                    if(!gem.InPlace) { gemsInPlace = false; }
                }
            }
        }
        return gemsInPlace;
    }

    /// <summary>
    /// Horizontal runs are scanned to the right and vertical runs upward from a start gem; later
    /// gems must share its Type and be IsMatchable, and runs shorter than three are dropped. A
    /// start gem already in a found run is skipped, so a run of four is not added again from its
    /// second gem. Vertical starts stop at y 2 because a run of three needs rows y to y + 2.
    /// </summary>
    private List<Gem> MatchGems()
    {   
        List<Gem> matches = new List<Gem>();
        List<Gem> horizontalMatches = new List<Gem>();
        List<Gem> verticalMatches = new List<Gem>();

        //Horizontal checks
        for (int y = 0; y < (arenaSizeY); y++)
        {
            for (int x = 0; x < arenaSizeY; x++)
            {
                Gem startGem = gems[x, y];
                int matchCount;
                if (startGem != null && !horizontalMatches.Contains(startGem))
                {
                    matchCount = 1;

                    for (int x1=x+1; x1 < arenaSizeX; x1++)
                    {
                        Gem matchGem = gems[x1,y];
                        if (matchGem != null && matchGem.Type==startGem.Type && matchGem.IsMatchable)
                        {
                            matchCount++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if(matchCount >= 3)
                    {
                        for (int x1 = x; x1 < (x+matchCount); x1++)
                        {
                            horizontalMatches.Add(gems[x1, y]);
                        }
                    }
                }
            }
        }

        //Vertical Checks
        for (int x=0; x<arenaSizeX;x++)
        {
            for (int y = 0; y < (arenaSizeY - 2); y++)
            {
                Gem startGem = gems[x, y];
                int matchCount;
                if (startGem != null && !verticalMatches.Contains(startGem))
                {
                    
                    matchCount = 1;

                    for (int y1=y+1; y1 < arenaSizeY; y1++)
                    {
                        Gem matchGem = gems[x,y1];
                        if (matchGem != null && matchGem.Type==startGem.Type && matchGem.IsMatchable)
                        {
                            matchCount++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if(matchCount >= 3)
                    {
                        for (int y1 = y; y1 < (y+matchCount); y1++)
                        {
                            verticalMatches.Add(gems[x, y1]);
                        }
                    }
                }
            }
        }

        // A gem in both a horizontal and a vertical run is listed once, so the crossing gem of a T
        // shape counts a single time.
        matches.AddRange(verticalMatches);
        foreach (Gem gem in horizontalMatches) { if (!verticalMatches.Contains(gem)) { matches.Add(gem); } }

        return matches;
    }

    private void ShowMatches(List<Gem> matchedGems)
    {

    }

    /// <summary>
    /// Each gem's own Location is used to find its slot, so Location must agree with its array
    /// position. The gem is destroyed after 0.5 s, but its slot is emptied at once so Moving can
    /// fill it.
    /// </summary>
    private bool ClearGems(List<Gem> destroyedGems)
    {
        foreach (Gem gem in destroyedGems)
        {
            gems[gem.Location.x, gem.Location.y].DestroyGem(0.5f);
            gems[gem.Location.x, gem.Location.y] = null;
        }
        return true;
    }

    /// <summary>
    /// Groups gems by type in order of first appearance, with each group in reverse input order:
    /// [A1, B1, A2] gives [[A2, A1], [B1]].
    /// </summary>
    public static List<List<Gem>> SortGemTypes(List<Gem> matchedGems)
    {
        List<List<Gem>> result = new List<List<Gem>>();
        List<Gem> gemsToSort = new List<Gem>(matchedGems);
        List<GemType> output = new List<GemType>();

        foreach(Gem gem in gemsToSort)
        {
            if (!output.Contains(gem.Type))
            {
                output.Add(gem.Type);
            }
        }

        for(int outputIndex=0; outputIndex<output.Count; outputIndex++)
        {
            GemType currentType = output[outputIndex];
            List<Gem> outputGems = new List<Gem>();
            for(int sortIndex=gemsToSort.Count-1; sortIndex>=0; sortIndex--)
            {
                Gem gem = gemsToSort[sortIndex];
                if (gem.Type == currentType)
                {
                    outputGems.Add(gem);
                }
            }
            result.Add(outputGems);
        }

        return result;
    }

    /// <summary>
    /// Scores a possible swap by exchanging the two array entries, counting the lines formed at
    /// both ends and then restoring the entries, so the board is unchanged afterwards.
    /// </summary>
    private int ScoreMove(Move move)
    {
        //Create the type
        move.Type = GetType(move.start);

        //Swap the gems involved in the move in the array to assess the outcome of the move
        GemType referenceType = move.Type;
        Gem startGem = gems[move.start.x, move.start.y];
        gems[move.start.x, move.start.y] = gems[move.end.x, move.end.y];
        gems[move.end.x, move.end.y] = startGem;

        //Check scoring for the start and end of the move if the Move would be executed
        int startScore = CountScore(move.start, GetType(move.start));
        // startScore uses the gem now at the start, which came from the end; endScore uses
        // referenceType, the original start gem now sitting at the end.
        int endScore = CountScore(move.end, referenceType);

        //Undo the move to restore the gems back to their original positions
        gems[move.end.x, move.end.y] = gems[move.start.x, move.start.y];
        gems[move.start.x, move.start.y] = startGem;

        // The sum is also written to move.value, which is the field FindMatch3Moves filters on.
        move.value = startScore + endScore;
        return move.value;
    }


    //Starting position to score movements where three same gems would line up
    private int CountScore(Location rootLocation, GemType refType)
    {
        int result=0;
        if (refType == GemType.None) { return result; }

        GemType leftType =GetType(rootLocation.x-1, rootLocation.y);
        GemType leftType2=GetType(rootLocation.x - 2, rootLocation.y);

        GemType rightType=GetType(rootLocation.x + 1, rootLocation.y);
        GemType rightType2=GetType(rootLocation.x + 2, rootLocation.y);

        GemType upType   =GetType(rootLocation.x    , rootLocation.y+1);
        GemType upType2  =GetType(rootLocation.x    , rootLocation.y+2);

        GemType downType =GetType(rootLocation.x    , rootLocation.y-1);
        GemType downType2=GetType(rootLocation.x    , rootLocation.y-2);

        //One on left
        if (leftType == refType && leftType2 == refType) { result++; }

        //One to both sides
        if (leftType == refType && rightType == refType) { result++; }

        //One to right
        if (rightType == refType && rightType2 == refType) { result++; }

        //One above
        if (upType == refType && upType2 == refType) { result++; }

        //One above and below
        if (upType == refType && downType == refType) { result++; }

        //One below
        if (downType == refType && downType2 == refType) { result++; }

        return result;
    }

    /// <summary>
    /// Slots outside the grid, empty slots and types ordered at or after Fuel all read as None, so
    /// they never complete a line in CountScore.
    /// </summary>
    private GemType GetType(int x, int y)
    {
        //Check that location is within bounds
        if (x < 0 || x >= arenaSizeX || y < 0 || y >= arenaSizeY)
        {
            return GemType.None;
        }
        else
        {
            //Check that the gem isn't None or Fuel
            if (gems[x, y] != null && gems[x, y].Type < GemType.Fuel)
            {
                return gems[x, y].Type;
            }
            else
            {
                return GemType.None;
            }
        }
    }

    private GemType GetType(Location location)
    {
        return GetType(location.x, location.y);
    }

    #endregion
    #region HELPER METHODS
    //Gets the world position of a slotted space
    public Vector3 SlotToWorldPosition(int x, int y)
    {
        return gameObject.transform.position + new Vector3(x, y, 0);
    }

    public Vector3 SlotToWorldPosition(Location loc) { return gameObject.transform.position + new Vector3(loc.x, loc.y, 0); }

    #endregion

    #region INPUTMETHODS
    /// <summary>
    /// The offset from the arena is converted through Location's constructor and clamped, so
    /// touches off the board map to the nearest edge slot.
    /// </summary>
    public Location WorldToSlotLocation(Vector3 worldPos)
    {
        Location location = new Location(worldPos - gameObject.transform.position);
        location.x = Mathf.Clamp(location.x, 0, arenaSizeX-1);
        location.y = Mathf.Clamp(location.y, 0, arenaSizeY-1);
        return location;
    }

    /// <summary>
    /// Tries every in-bounds neighbour swap from every slot and keeps the moves that score above
    /// zero. Each adjacent pair is tried from both ends with the same value, so every useful swap
    /// appears twice, once per direction.
    /// </summary>
    public List<Move> FindMatch3Moves()
    {
        List<Move> avaliableMoves = new List<Move>();

        //Start from the bottom left hand of the table
        for (int y = 0; y < arenaSizeY; y++)
        {
            for (int x = 0; x < arenaSizeX; x++)
            {
                //getTypeMove up
                if (y < (arenaSizeY - 1))
                {
                    Move upMove = new Move(this, new Location(x, y), new Location(x, y + 1));
                    ScoreMove(upMove);
                    if (upMove.value > 0) { avaliableMoves.Add(upMove); }
                }

                //getTypeMove down
                if (y > 0)
                {
                    Move downMove = new Move(this, new Location(x, y), new Location(x, y - 1));
                    ScoreMove(downMove);
                    if (downMove.value > 0) { avaliableMoves.Add(downMove); }
                }

                //getTypeMove right
                if (x < (arenaSizeX - 1))
                {
                    Move rightMove = new Move(this, new Location(x, y), new Location(x + 1, y));
                    ScoreMove(rightMove);
                    if (rightMove.value > 0) { avaliableMoves.Add(rightMove); }
                }

                //getTypeMove left
                if (x > 0)
                {
                    Move leftMove = new Move(this, new Location(x, y), new Location(x - 1, y));
                    ScoreMove(leftMove);
                    if (leftMove.value > 0) { avaliableMoves.Add(leftMove); }
                }
            }
        }

        return avaliableMoves;
    }

    /// <summary>
    /// A new gesture restarts the selection, a continuing gesture advances it, and a gesture that
    /// is no longer active ends the drag.
    /// </summary>
    public void UpdateInput()
    {
        if (GameInput.Instance.gesture.started)
        {
            StartInput();
        }
        else if (inputActive &&  GameInput.Instance.gesture.activated)
        {
            ReadInput();
        }
        else if (inputActive)
        {
            StopInput();
        }

        // Once the budget is spent, StopInput runs every frame and sets inputEnded, which lets
        // Ready end the turn.
        if(turnTimer <= 0)
        {
            StopInput();
        }
    }

    void ReadInput()
    {
        //Using the timer as a simple way to limit input
        turnTimer -= Time.deltaTime*4;

        Vector3 curPosition = GameInput.Instance.gesture.z0TouchPosition;
        Location potentialSelection = WorldToSlotLocation(curPosition);
        Location newSelection = null;

        int deltaX = (inputLocationNow.x - potentialSelection.x);
        int deltaY = (inputLocationNow.y - potentialSelection.y);

        // The selection steps one slot along the axis with the larger distance to the touch, which
        // keeps it inside the grid because the touch slot is clamped; ties go to the vertical
        // axis, and no difference at all gives no step.
        if (Mathf.Abs(deltaX) > Mathf.Abs(deltaY))
        {
            // deltaX is the selection minus the touch, so a positive value means the touch lies to
            // the left.
            if (deltaX > 0)
            {
                newSelection = inputLocationNow + Location.left;
            }
            else if (deltaX < 0)
            {
                newSelection = inputLocationNow + Location.Right;
            }
        }
        else
        {
            if (deltaY < 0)
            {
                newSelection = inputLocationNow + Location.Up;
            }
            else if (deltaY > 0)
            {
                newSelection = inputLocationNow + Location.Down;
            }
        }

        // A fast drag advances only one slot per frame, so it becomes a chain of single-slot
        // moves.
        if (newSelection != null && newSelection != inputLocationNow)
        {
            inputLocationLast = inputLocationNow;
            inputLocationNow = newSelection;
            if (inputLocationLast != null && inputLocationNow != null)
            {
                // Each step swaps the previous and the new slot, and the controller is given the
                // gem that ends up at the new selection.
                Move move = new Move(this, inputLocationLast, inputLocationNow);
                move.Execute();
                controller.GemMoved(gems[move.end.x, move.end.y]);
                movesExecuted = true;
            }
        }
    }

    /// <summary>
    /// Clears all three drag flags so the next gesture starts fresh in Ready.
    /// </summary>
    void ResetInput()
    {
        inputActive = false;
        inputEnded = false;
        movesExecuted = false;
    }

    /// <summary>
    /// The selection starts at the slot under the gesture's start position, with no previous slot,
    /// so the first step has a slot to move from.
    /// </summary>
    private void StartInput()
    {
        inputLocationLast = null;
        inputLocationNow = WorldToSlotLocation(GameInput.Instance.gesture.z0TouchPositionStart);
        inputActive = true;
        inputEnded = false;
    }

    /// <summary>
    /// The MovedAGem event fires only when the drag executed at least one move.
    /// </summary>
    void StopInput()
    {
        if (movesExecuted)
        {
            EventManager.TriggerEvent(GameEvent.MovedAGem);
        }
        inputActive = false;
        inputEnded = true;
    }
    #endregion
}
