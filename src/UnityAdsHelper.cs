using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Sits on GameManager's object and shows the rewarded video for the movie reward button.
/// </summary>
public class UnityAdsHelper : MonoBehaviour
{
    const string rewardedVideoZone = "rewardedVideo";

    /// <summary>
    /// Returns false when no ad is ready; the button then keeps its state. The reward of the button
    /// is only its cooldown restart, so the result is just logged.
    /// </summary>
    public bool ShowRewardedAd()
    {
        if (Advertisement.IsReady(rewardedVideoZone))
        {
            ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(rewardedVideoZone, options);
            return true;
        }
        return false;
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.Log("The ad failed to be shown.");
                break;
        }
    }
}
