/*
 * Shows a hint panel for the first move and hides it when MovedAGem is triggered. ActivateTutorial
 * starts a coroutine that waits for the arena to report Ready, then names the first move
 * FindMatch3Moves returns, or gives a general hint when it finds none.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject panel;
    public TextMeshProUGUI hint;

    private static Tutorial tutorial;
    public static Tutorial instance
    {
        get
        {
            if (tutorial == null)
            {
                tutorial = FindObjectOfType<Tutorial>();
                if (tutorial == null)
                {
                    Debug.Log("You must have at least one tutorial in the scene.");
                }
            }
            return tutorial;
        }
    }

    void Awake()
    {
        // Never removed; EventManager drops it once this object is destroyed, because Hide's
        // target then compares equal to null.
        EventManager.StartListening(GameEvent.MovedAGem, Hide);
    }

    public void ActivateTutorial()
    {
        StartCoroutine(ShowHint());
    }

    /// <summary>
    /// Waits for the board to fill, then shows a move that lines up three.
    /// </summary>
    private IEnumerator ShowHint()
    {
        // Checked each frame, so nothing is shown until the board reaches Ready.
        yield return new WaitUntil(() => Arena.Instance.State == ArenaState.Ready);
        List<Move> moves = Arena.Instance.FindMatch3Moves();
        if (moves.Count > 0)
        {
            hint.text = "Drag the gem at " + moves[0].start.x + "," + moves[0].start.y + " to " + moves[0].end.x + "," + moves[0].end.y + " to line up three!";
        }
        else
        {
            hint.text = "Drag a gem to line up three of a colour!";
        }
        panel.SetActive(true);
    }

    private void Hide()
    {
        panel.SetActive(false);
    }
}
