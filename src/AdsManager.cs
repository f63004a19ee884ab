/*
 * Starts the Heyzap ad library once per run and registers display listeners that append each
 * interstitial and incentivized ad state change to the shared HeyZapLog string. It then fetches
 * one ad of each kind under the post-level tag.
 */
using UnityEngine;
using Heyzap;

public class AdsManager : MonoBehaviour
{

    public static int AdsInitialized = 0;
    public static string HeyZapLog = "";
    private int Frames = 0;

    // Use this for initialization
    void Start()
    {
        StartAds();
    }


    void StartAds()
    {
        // AdsInitialized is static, so another instance or a reloaded scene skips setup once the
        // flag is 1.
        if(AdsInitialized==1){
			return;
		}
		Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        HeyZapLog = "S:";
		HZInterstitialAd.AdDisplayListener stateListener = (string adState, string adTag) => {
			HeyZapLog = HeyZapLog + "|L:"+adState+"-"+adTag;
		};
		HZInterstitialAd.SetDisplayListener (stateListener);

		HZIncentivizedAd.AdDisplayListener cStateListener = (string adState, string adTag) => {
			HeyZapLog = HeyZapLog + "|C:"+adState+"-"+adTag;
		};
		HZIncentivizedAd.SetDisplayListener (cStateListener);
		HZInterstitialAd.Fetch ("post-level");
		HZIncentivizedAd.Fetch ("post-level");
		AdsInitialized = 1;
		Debug.Log ("Initialize ads");


    }

    void OnGUI()
    {
    }

    void Update()
    {
    }
}
