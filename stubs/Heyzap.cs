// Stand-in for the Heyzap ad SDK: there is no ad network here. Start records the start, and each
// Fetch answers at once, through the display listener of its kind, that no ad came.
namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		public static int starts;
		public static void Start(string publisherId, int options) => starts++;
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		static AdDisplayListener listener;
		public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;
		public static void Fetch(string tag) => listener?.Invoke("fetch_failed", tag);
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		static AdDisplayListener listener;
		public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;
		public static void Fetch(string tag) => listener?.Invoke("fetch_failed", tag);
	}
}
