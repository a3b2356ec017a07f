/*
 * Holds inspector-assigned menu sprites, reached through a static accessor that finds and caches
 * the scene's component.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuAssets : MonoBehaviour
{
    private static MenuAssets menuAssets;
    public static MenuAssets instance { get
        {
            // Searches only while nothing is cached; with none in the scene it logs and returns
            // null, so each later access searches again.
            if (menuAssets == null)
            {
                menuAssets = FindObjectOfType<MenuAssets>();
                if (menuAssets == null)
                    Debug.Log("Menuassets missing from the scene!");
            } 

            return menuAssets;
        } }

    
    public Sprite chestEmptySprite;
    public Sprite chestSprite;
    public Sprite moneySprite;
    public Sprite[] gemSprites;

    [Header("Cards")]
    public Sprite cardEmpty;
    public Sprite cardBack;
    public Sprite[] cardBackgrounds;

    [Header("Parts")]
    public Sprite[] partSprites;
    public Sprite[] partEmptySprites;
    public Sprite[] partTokenSprites;

}
