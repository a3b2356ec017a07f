/// <summary>
/// One km of the track: the power needed to pass it, the gem colour that counts double, and the
/// fuel found on it.
/// </summary>
public class Challenge
{
    public int difficulty;
    public int fuelBonus;

    public GemType Affinity { get; private set; }

    public Challenge(GemType affinity, int difficulty, int fuelBonus)
    {
        Affinity = affinity;
        this.difficulty = difficulty;
        this.fuelBonus = fuelBonus;
    }
}
