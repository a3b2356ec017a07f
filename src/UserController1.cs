/*
 * Moves one racer through a turn cycle driven by RPCs: Init sets it up in its lane, Untap readies
 * it, and StartTurn opens the arena to the local human or runs an AI turn on the master. For a
 * human, EndMove charges PartCurrentPower from matched gems, EmptyParts deals the total, and the
 * arena's end-turn event burns fuel. Deal works through the challenges, carrying surplus damage
 * forward, driving the car and finishing the race after the last one; running out of fuel finishes
 * it too. Once Finished, only Init changes the state.
 */
using System.Collections;
using Photon;
using TMPro;
using UnityEngine;

/// <summary>
/// One racer (the "Player" prefab): its user, fuel, the power its parts gather, and its own
/// progress along the track's challenges.
/// </summary>
public class UserController1 : PunBehaviour
{
    public User user;
    public bool isAi;
    public bool isLocal;
    public int points;
    public Power power = new Power();
    /// <summary>
    /// One slot per part type, indexed like user.currentCar.parts; sized in Init.
    /// </summary>
    public float[] PartCurrentPower;
    public TextMeshProUGUI nameLabel;

    public PlayerState state { get; private set; }
    public Challenge currentChallenge { get; private set; }
    public int currentChallengeIndex { get; private set; }

    public const float FUEL_TANK = 30f;
    private const float LANE_WIDTH = 1.5f;

    private float fuel;
    /// <summary>
    /// Damage on the current challenge; any surplus beyond its difficulty carries into the next.
    /// </summary>
    private float challengeDamage;
    private Vector3 driveTarget;
    private Coroutine driveRoutine;

    /// <summary>
    /// A 0 to 1 fraction, fuel being clamped to 0..FUEL_TANK: 15 of 30 gives 0.5.
    /// </summary>
    public float FuelAmount { get { return fuel / FUEL_TANK; } }
    public bool OutOfFuel { get { return fuel <= 0; } }
    /// <summary>
    /// Throws once the race is finished, since currentChallenge is then null; the same holds for
    /// ChallengeCompletion.
    /// </summary>
    public string ChallengeStats { get { return Mathf.FloorToInt(challengeDamage) + "/" + currentChallenge.difficulty; } }
    public float ChallengeCompletion { get { return challengeDamage / currentChallenge.difficulty; } }

    [PunRPC]
    public void Init(string userJson)
    {
        user = User.FromJson(userJson);
        isAi = user.isAi;
        // isMine is true on the client that owns this object; AI racers are never local, so they
        // never get arena input or the end-turn listener.
        isLocal = photonView.isMine && !isAi;
        nameLabel.text = user.name;
        fuel = FUEL_TANK;
        PartCurrentPower = new float[Part.Types];
        currentChallengeIndex = 0;
        // Needs a track with at least one challenge.
        currentChallenge = Race.instance.track.challenges[0];

        int lane = Race.instance.RegisterPlayer(this);
        // Lanes sit LANE_WIDTH apart along x: lane 2 starts at x 3.
        transform.position = new Vector3(lane * LANE_WIDTH, 0, 0);
        driveTarget = transform.position;
        if (isLocal)
        {
            Arena.Instance.endTurnEvents.AddListener(EndTurn);
        }
        // Starts as TurnCompleted, which Untap turns into ReadyForNewTurn.
        state = PlayerState.TurnCompleted;
    }

    [PunRPC]
    public void Untap()
    {
        if (state != PlayerState.Finished)
        {
            state = PlayerState.ReadyForNewTurn;
        }
    }

    [PunRPC]
    public void StartTurn()
    {
        if (state == PlayerState.Finished)
        {
            return;
        }
        state = PlayerState.TakingTurn;
        if (isLocal)
        {
            Arena.Instance.isInteractable = true;
        }
        else if (isAi && PhotonNetwork.isMasterClient)
        {
            // Only the master runs AI turns, so the random damage is rolled on one client.
            StartCoroutine(AiTurn());
        }
    }

    void Update()
    {
        power.Drain();
        power.UpdatePower(1f);
    }

    /// <summary>
    /// Each matched gem adds its part's multiplier to every equipped part of its colour or of
    /// Normal affinity, double on the colour of the current challenge.
    /// </summary>
    public void EndMove()
    {
        foreach (var gemGroup in Arena.SortGemTypes(Arena.Instance.GetMatches()))
        {
            foreach (Gem gem in gemGroup)
            {
                // Every gem checks every part slot, so one gem can charge several parts.
                for (int i = 0; i < PartCurrentPower.Length; i++)
                {
                    Part part = user.currentCar.parts[i];
                    if (part != null && (part.affinity == gem.Type || part.affinity == GemType.Normal))
                    {
                        float gain = part.Multiplier;
                        // A part with multiplier 1.5 gains 3 from a red gem when the current
                        // challenge is red, and 1.5 otherwise.
                        if (currentChallenge != null && gem.Type == currentChallenge.Affinity)
                        {
                            gain *= 2;
                        }
                        PartCurrentPower[i] += gain;
                        Effects.instance.AddGemToPart(gem.transform.position, PartsUI.instance.uiParts[i].transform.position, 0.5f, gem.Type);
                    }
                }
            }
        }
        Arena.Instance.isPaused = false;
    }

    /// <summary>
    /// The parts' power goes into power and is dealt to the challenges.
    /// </summary>
    public void EmptyParts()
    {
        float total = 0;
        for (int i = 0; i < PartCurrentPower.Length; i++)
        {
            total += PartCurrentPower[i];
            // Zeroed so the same charge is dealt only once.
            PartCurrentPower[i] = 0;
        }
        // A turn with no charge deals nothing and cannot complete a challenge.
        if (total > 0)
        {
            power.Add(total);
            Deal(total);
        }
        Arena.Instance.isPaused = false;
    }

    public void GemMoved(Gem gem)
    {
        Effects.instance.PlayEffect1(gem.transform.position, Assets.instance.Color(gem.Type));
    }

    public void AdjustFuel(float amount)
    {
        // Clamped to 0..FUEL_TANK: 28 + 5 gives 30 and 2 - 5 gives 0.
        fuel = Mathf.Clamp(fuel + amount, 0, FUEL_TANK);
        Debug.Log(user.name + " fuel " + (amount < 0 ? "" : "+") + amount + ", tank " + fuel + "/" + FUEL_TANK);
    }

    /// <summary>
    /// A completed challenge gives a point and drives the car a stretch forward; the power left
    /// goes on to the next one.
    /// </summary>
    private void Deal(float amount)
    {
        Debug.Log(user.name + " deals " + amount.ToString("0.#") + " power.");
        challengeDamage += amount;
        // The loop lets one large amount clear several challenges: difficulties 5 and 4 with 10
        // damage complete both and leave 1 on the third.
        while (currentChallenge != null && challengeDamage >= currentChallenge.difficulty)
        {
            challengeDamage -= currentChallenge.difficulty;
            points++;
            Debug.Log(user.name + " completed challenge " + (currentChallengeIndex + 1) + ".");
            if (isLocal)
            {
                EventManager.TriggerEvent(GameEvent.ChallengeCompleted);
            }
            // Each completion moves the target one stretch on; a drive already running simply
            // heads for the farther target.
            driveTarget += Vector3.forward * TerrainGenerator.STRETCH_LENGTH;
            // Keeps to one Drive coroutine; Drive clears the field when it arrives.
            if (driveRoutine == null)
            {
                driveRoutine = StartCoroutine(Drive());
            }

            currentChallengeIndex++;
            if (currentChallengeIndex < Race.instance.track.challenges.Count)
            {
                currentChallenge = Race.instance.track.challenges[currentChallengeIndex];
            }
            else
            {
                // After the last challenge the loop ends because currentChallenge is null, and any
                // surplus stays in challengeDamage.
                currentChallenge = null;
                state = PlayerState.Finished;
                Debug.Log(user.name + " finished the race with " + points + " points.");
            }
        }
    }

    /// <summary>
    /// Reached through the arena's endTurnEvents, which Init subscribes only for the local racer.
    /// </summary>
    private void EndTurn()
    {
        if (state != PlayerState.Finished)
        {
            BurnFuel();
            Effects.instance.FuelFloater(PartsUI.instance.healthBar.transform.position);
        }
        // Arena input is closed even for a racer that has finished.
        Arena.Instance.isInteractable = false;
        Arena.Instance.isPaused = false;
    }

    private void BurnFuel()
    {
        // The cost is looked up by the challenge reached, so it can change as the racer advances.
        AdjustFuel(-Race.instance.matchParameters.ChallengeFuelConsumption(currentChallengeIndex));
        if (OutOfFuel)
        {
            state = PlayerState.Finished;
            Debug.Log(user.name + " ran out of fuel with " + points + " points.");
        }
        else
        {
            state = PlayerState.TurnCompleted;
        }
    }

    private IEnumerator AiTurn()
    {
        yield return new WaitForSeconds(0.5f);
        // Damage is the AI's difficulty times a random factor from 0.5 to 1.5: difficulty 4 deals
        // between 2 and 6.
        Deal(Random.Range(0.5f, 1.5f) * user.aiDifficulty);
        // An AI that finished the race in Deal burns no fuel.
        if (state != PlayerState.Finished)
        {
            BurnFuel();
        }
    }

    private IEnumerator Drive()
    {
        while (Vector3.Distance(transform.position, driveTarget) > 0.05f)
        {
            // t = 3·dt closes a share of the remaining gap each frame, about 3% at dt 0.01, so the
            // car slows as it nears the target; the 0.05 threshold stops the loop and the target
            // is then set exactly.
            transform.position = Vector3.Lerp(transform.position, driveTarget, Time.deltaTime * 3f);
            yield return null;
        }
        transform.position = driveTarget;
        driveRoutine = null;
    }
}
