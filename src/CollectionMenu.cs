/*
 * Sizes the collection menu's scroll content by keeping the height it had at Awake and setting it
 * to that height plus the given extra space, so repeated resizes replace each other rather than
 * add up.
 */
using UnityEngine;

public class CollectionMenu : MonoBehaviour
{
    public RectTransform scrollContent;

    /// <summary>
    /// Captured once in Awake; before Awake runs it is 0.
    /// </summary>
    private float baseHeight;

    private static CollectionMenu collectionMenu;
    /// <summary>
    /// Found by a scene search on first use and cached; stays null, with a log, when the scene has
    /// none.
    /// </summary>
    public static CollectionMenu Instance
    {
        get
        {
            if (collectionMenu == null)
            {
                collectionMenu = FindObjectOfType<CollectionMenu>();
                if (collectionMenu == null)
                {
                    Debug.Log("Missing collection menu from scene!");
                }
            }
            return collectionMenu;
        }
    }

    void Awake()
    {
        baseHeight = scrollContent.sizeDelta.y;
    }

    /// <summary>
    /// The scroll content is its first height plus the extra space.
    /// </summary>
    public void ResizeScrollMenu(float extraSpace)
    {
        scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x, baseHeight + extraSpace);
    }
}
