/*
 * Refreshes a challenge panel every frame from Race's local player. While that player has a
 * current challenge, the panel is shown with the challenge number, stats text, a progress bar and
 * the affinity sprite; otherwise it is hidden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ChallengeDialog : MonoBehaviour
{
    public GameObject dialog;
    public TextMeshProUGUI legText;
    public Image challengeBar;
    public Image affinityIcon;
    public TextMeshProUGUI difficulty;

    private Track currentTrack;

    private static ChallengeDialog challengeDialog;
    public static ChallengeDialog instance
    {
        get
        {
            if (challengeDialog == null)
            {
                challengeDialog = FindObjectOfType<ChallengeDialog>();
                if (challengeDialog == null)
                {
                    Debug.Log("Why there is no challengedialog in the scene, may i ask?");
                }
            }
            return challengeDialog;
        }
    }

    /// <summary>
    /// Writes through this property last at most one frame, because DrawDialog sets the panel's
    /// visibility again on every Update.
    /// </summary>
    public bool isActive
    {
        get
        {
            return dialog.gameObject.activeSelf;
        }
        set
        {
            dialog.gameObject.SetActive(value);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        DrawDialog();
    }

    private void DrawDialog()
    {
        if(Race.instance!=null && Race.instance.localPlayer!=null && Race.instance.localPlayer.currentChallenge!=null)
        {
            dialog.SetActive(true);
            // The index is shown one-based, so index 0 reads "Challenge 1".
            legText.text = "Challenge " + (Race.instance.localPlayer.currentChallengeIndex + 1);
            difficulty.text = Race.instance.localPlayer.ChallengeStats;
            // The bar shows what remains: a completion of 0.25 gives a fill of 0.75.
            challengeBar.fillAmount = 1 - Race.instance.localPlayer.ChallengeCompletion;
            affinityIcon.sprite = Assets.instance.Sprite(Race.instance.localPlayer.currentChallenge.Affinity);
        }
        else
        {
            dialog.SetActive(false);
        }
    }
}
