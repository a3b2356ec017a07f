using UnityEngine;

/// <summary>
/// A slot on the board; null means no slot.
/// </summary>
[System.Serializable]
public class Location
{
    public int x;
    public int y;

    public Location()
    {
    }

    public Location(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// The nearest slot to a position, one world unit a slot.
    /// </summary>
    public Location(Vector3 position)
    {
        x = Mathf.RoundToInt(position.x);
        y = Mathf.RoundToInt(position.y);
    }

    // New objects each time, since Move clamps the locations it is given in place.
    public static Location left { get { return new Location(-1, 0); } }
    public static Location Right { get { return new Location(1, 0); } }
    public static Location Up { get { return new Location(0, 1); } }
    public static Location Down { get { return new Location(0, -1); } }

    public static Location operator +(Location a, Location b)
    {
        return new Location(a.x + b.x, a.y + b.y);
    }
}
