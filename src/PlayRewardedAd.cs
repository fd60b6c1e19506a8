/*
 * Initializes Unity Ads on wake and shows a rewarded video through ShowRewardedAd. When the video
 * finishes, HandleShowResult adds 50 coins to the scene's Score and saves the new total under the
 * Coins preference.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class PlayRewardedAd : MonoBehaviour
{
    // Initialize the Ads listener and service:
    void Awake()
    {
        Advertisement.Initialize("YOUR_GAME_ID");
    }

    // Implement a function for showing a rewarded video ad:
    public void ShowRewardedAd()
    {
        if (Advertisement.isSupported)
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;

            // If the rewardedVideo placement is not ready, nothing is shown and the result
            // callback never runs.
            if (Advertisement.IsReady("rewardedVideo"))
            {
                Advertisement.Show("rewardedVideo", options);
            }
        }
    }

    // Implement SHowResult for the Rewarded Video ad:
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                FindObjectOfType<Score>().ChangeCoins(50);
                // Saved after the change so the stored coin count matches Score's field.
                PlayerPrefs.SetInt("Coins", FindObjectOfType<Score>().coins);
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    public void ShowAd()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Show();
        }
    }
}
