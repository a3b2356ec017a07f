using UnityEngine;

/// <summary>
/// The race scene's gem sprites and colours, indexed by GemType, and the fuel icon.
/// </summary>
public class Assets : MonoBehaviour
{
    public Sprite[] gemSprites;
    public Color[] gemColors;
    public Sprite fuelIcon;

    private static Assets assets;
    public static Assets instance
    {
        get
        {
            if (assets == null)
            {
                assets = FindObjectOfType<Assets>();
                if (assets == null)
                {
                    Debug.Log("You must have at least one assets object in the scene.");
                }
            }
            return assets;
        }
    }

    public Color Color(GemType type)
    {
        return gemColors[(int)type];
    }

    public Sprite Sprite(GemType type)
    {
        return gemSprites[(int)type];
    }
}
