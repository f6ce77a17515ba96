/// <summary>
/// Service keys; placeholders until the real ones are filled in.
/// </summary>
public static class GameGlobals
{
	public static readonly string flurryAppKey = "YOUR_FLURRY_APP_KEY";

	public static readonly string oneSignalReleaseAppId = "YOUR_ONESIGNAL_APP_ID";

	public static readonly string admobInterstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
}
