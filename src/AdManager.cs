/*
 * Both ads use the "rewardedVideo" placement and differ only in their result handler and reward.
 * The instance is found by scene search on first use; if none is found it logs and returns null.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded ads: an ad watched to the end gives gems or money.
/// </summary>
public class AdManager : MonoBehaviour
{
    public const int GEM_REWARD = 5;
    public const int MONEY_REWARD = 100;

    private static AdManager adManager;
    public static AdManager instance
    {
        get
        {
            if (adManager == null)
            {
                adManager = FindObjectOfType<AdManager>();
                if (adManager == null)
                {
                    Debug.Log("Admanager missing from the scene!");
                }
            }
            return adManager;
        }
    }

    public void ShowGemAd()
    {
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = HandleGemAd });
    }

    public void ShowMoneyAd()
    {
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = HandleMoneyAd });
    }

    private void HandleGemAd(ShowResult result)
    {
        // Skipped or failed views grant nothing.
        if (result == ShowResult.Finished)
        {
            Game.instance.inventory.ReceiveGems(GEM_REWARD);
            Reward();
        }
    }

    private void HandleMoneyAd(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Game.instance.inventory.ReceiveMoney(MONEY_REWARD);
            Reward();
        }
    }

    /// <summary>
    /// Shared by both handlers: refresh the UI, then save the new totals.
    /// </summary>
    private void Reward()
    {
        EventManager.TriggerEvent(GameEvent.RefreshUi);
        GameManager.Instance.Save();
    }
}
