/*
 * Rebuilds a four-column grid of part cards from the inventory on Start and whenever RefreshUi or
 * StartGame fires. Each rebuild destroys the previous cards and spawns one revealed PartCardView
 * per part. Each card is placed by its row and column, and then the scroll menu and the background
 * are grown to fit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PartCollectionView : MonoBehaviour
{
    static PartCollectionView partCollectionView;
    static public PartCollectionView Instance
    {
        get{
            if(partCollectionView == null)
            {
                partCollectionView = GameObject.FindObjectOfType<PartCollectionView>();
                if(partCollectionView == null)
                    Debug.Log("Missing partcollection view from scene!");  
            }
            return partCollectionView;
        }
    }
    
    public GameObject                       partCardPrefab;
    public GameObject                       partContainer;
    public GameObject                       partBackground;
    public List<GameObject>                 partCards = new List<GameObject>();

    public void Awake()
    {
        EventManager.StartListening(GameEvent.RefreshUi,Draw);
        EventManager.StartListening(GameEvent.StartGame,Draw);
    }

    public void Start()
    {
        Draw();
    }

    private void Draw()
    {
        DestroyOldCards();

        List<Part> parts = Game.instance.inventory.parts;
        for (int i = 0; i < parts.Count; i++)
        {
            GameObject card = CreatePartView();
            PartCardView view = card.GetComponent<PartCardView>();
            view.Draw(parts[i],true);

            // For example, index 5 lands in row 1, column 1.
            int row = Mathf.FloorToInt(i/4f);
            int column = i%4;
            Vector2 size = card.GetComponent<RectTransform>().sizeDelta;
            card.GetComponent<RectTransform>().localPosition = CalculateIconPosition(row,column,size);
            
            partCards.Add(card);
        }
        // Extra height is counted in fractional rows times 220, so 6 parts give 330 rather than
        // two full rows.
        float extraSpace = (parts.Count / 4f)*220f;
        CollectionMenu.Instance.ResizeScrollMenu(extraSpace);
        ResizeMenu(extraSpace);
    }

    private GameObject CreatePartView()
    {
        return Instantiate(partCardPrefab,Vector3.zero,Quaternion.identity,partContainer.transform);
    }

    private void DestroyOldCards()
    {
        // Removing from the end keeps the remaining indices valid while the list shrinks.
        for (int i = partCards.Count-1; i >= 0; i--)
        {
            Destroy(partCards[i]);
            partCards.RemoveAt(i);
        }
    }

    private Vector3 CalculateIconPosition(int row, int column, Vector2 imageSize)
    {
        float CARD_OFFSET_X = 200f;
        float CARD_OFFSET_Y = -220f;
        // Columns sit 200 apart centred on 0, at x = −300, −100, 100 and 300. Rows step down by
        // 220 from y = −180, so row 1 is at −400.
        return new Vector3(-(CARD_OFFSET_X*4)/2 + column*CARD_OFFSET_X + CARD_OFFSET_X/2f, (row*CARD_OFFSET_Y + CARD_OFFSET_Y/2f)-70, 0f );
    }

    private void ResizeMenu(float extraSpace)
    {
        Vector2 size = gameObject.GetComponent<RectTransform>().sizeDelta;
        // Height is a 1500 base plus the grid's extra space; width follows this object's own
        // RectTransform.
        partBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x,1500f+extraSpace);
    }
}
