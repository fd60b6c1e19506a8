/*
 * Initializes Unity Ads on wake; ShowAd plays a default ad only where the platform supports ads.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Ads : MonoBehaviour
{
    // Initialize the Ads listener and service:
    void Awake()
    {
        Advertisement.Initialize("YOUR_GAME_ID");
    }

    public void ShowAd()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Show();
        }
    }
}
