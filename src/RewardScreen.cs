/*
 * Presents match loot: it opens a panel and flies a face-down money card, then one face-down card
 * per part, from a spawn point into their slots. CloseInventory is the single input handler and
 * steps through the sequence. It first skips the flight, then reveals the next hidden card, and
 * finally clears the cards, restores menu music and dragging, and fires RefreshUi. revealRoutine
 * also serves as the "animation running" flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class RewardScreen : MonoBehaviour
{
    public GameObject                   content;
    public GameObject[]                 itemSlots;
    public GameObject                   itemSpawnPoint;
    public GameObject                   partCardPrefab;
    
    private bool                        skipAnimation;
    private bool                        inventoryIsFull;

    private List<GameObject>            spawnedCards;
    private Coroutine                   revealRoutine;

    void Start()
    {
        spawnedCards = new List<GameObject>();
        content.SetActive(false);
        inventoryIsFull = false;
    }

    public void Activate(Loot loot)
    {
        // Calls made while a reveal is running are ignored.
        if(revealRoutine == null)
            revealRoutine = StartCoroutine(CardReveal(loot));
    }

    IEnumerator CardReveal(Loot loot)
    {
        skipAnimation = false;
        MenuDrag.instance.Active(false);
        content.SetActive(true);

        AudioManager.instance.PlayVictoryMusic();

        // First draw the moneycard
        GameObject moneyCard = Instantiate(partCardPrefab, itemSpawnPoint.transform.position, Quaternion.identity, content.transform);
        spawnedCards.Add(moneyCard);
        // The first loot entry is drawn as the money card.
        moneyCard.GetComponent<PartCardView>().Draw(loot.inventory.entries[0],false);
        
        // Each card eases toward its slot until it is within 1 unit; skipAnimation snaps it there,
        // so the loop ends at the next check.
        while(Vector3.Distance(moneyCard.transform.position,itemSlots[0].transform.position) > 1f )
        {
            moneyCard.transform.position = Vector3.Lerp(moneyCard.transform.position,itemSlots[0].transform.position,Time.deltaTime*10f);
            if(skipAnimation)
                moneyCard.transform.position = itemSlots[0].transform.position;
            yield return null;
        }

        //Then parts
        for (int i = 0; i < loot.parts.Count; i++)
        {
            GameObject partCard = Instantiate(partCardPrefab, itemSpawnPoint.transform.position, Quaternion.identity, content.transform);
            spawnedCards.Add(partCard);
            partCard.GetComponent<PartCardView>().Draw(loot.parts[i],false);

            // Part i goes to slot i+1 because the money card takes slot 0, so itemSlots needs at
            // least parts + 1 entries.
            while(Vector3.Distance(partCard.transform.position,itemSlots[i+1].transform.position) > 1f )
            {
                partCard.transform.position = Vector3.Lerp(partCard.transform.position,itemSlots[i+1].transform.position,Time.deltaTime*12f);
                if(skipAnimation)
                    partCard.transform.position = itemSlots[i+1].transform.position;
                yield return null;
            }
        }
        revealRoutine = null;
        yield break;
    }

    public void CloseInventory()
    {
        if(revealRoutine != null)
        {
            // While cards are still flying, a press only requests the skip.
            if(skipAnimation == false)
                skipAnimation = true;
            return;
        }

        for (int i = 0; i < spawnedCards.Count; i++)
        {
            PartCardView view = spawnedCards[i].GetComponent<PartCardView>();
            // Each press reveals just the first hidden card; the screen closes only once no card
            // is hidden.
            if(view.IsHidden)
            {
                spawnedCards[i].GetComponent<PartCardView>().Activate();
                return;
            }
        }

        for (int i = spawnedCards.Count-1; i >= 0; i--)
        {
            Destroy(spawnedCards[i]);
            spawnedCards.RemoveAt(i);
        }

        AudioManager.instance.PlayMenuMusic();
        content.SetActive(false);
        MenuDrag.instance.Active(true);
        EventManager.TriggerEvent(GameEvent.RefreshUi);
    }

}
