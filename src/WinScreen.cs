/*
 * Shows the standings of a finished match, one line per player with place, name and points, plus
 * the result, and keeps the MatchResult so Continue can hand it to Race.ReturnToMenu.
 */
using TMPro;
using UnityEngine;

public class WinScreen : MonoBehaviour
{
    public GameObject content;
    public TextMeshProUGUI standings;
    public TextMeshProUGUI resultText;

    private MatchResult result;

    private static WinScreen winScreen;
    public static WinScreen instance
    {
        get
        {
            if (winScreen == null)
            {
                winScreen = FindObjectOfType<WinScreen>();
            }
            return winScreen;
        }
    }

    public void Show(MatchResult matchResult)
    {
        result = matchResult;
        string text = string.Empty;
        for (int i = 0; i < result.playersInOrder.Count; i++)
        {
            // playersInOrder and points are read by the same index, so points needs at least as
            // many entries as there are players.
            text += (i + 1) + ". " + result.playersInOrder[i].name + " " + result.points[i] + "\n";
        }
        standings.text = text;
        resultText.text = result.result.ToString();
        content.SetActive(true);
        // localPlayerIndex is 0-based, hence the +1.
        Debug.Log("Race result: " + result.result + ", place " + (result.localPlayerIndex + 1) + " of " + result.totalParticipants);
    }

    public void Continue()
    {
        Race.instance.ReturnToMenu(result);
    }
}
