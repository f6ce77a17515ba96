/*
 * Holds the tunable settings for rewarded-video offers and decides when each of three offer kinds
 * (post-game, pre-game test drive and menu) may be shown. Settings start as the defaults below.
 * LoadFromGameVars can replace them from the remote GameVars table and then persists them with
 * SaveConstants, and LoadConstants restores them on later launches. Every offer check first needs
 * rewardsEnabled and a passed MayShowOffer cooldown. Its timestamps are whole seconds since the
 * Unix epoch, kept in PlayerPrefs and written by the Shown and Denied methods.
 */
using UnityEngine;

public class RewardConstants : MonoBehaviour
{
    // constants
    public static bool rewardsEnabled = false;

    /// <summary>
    /// These cooldowns are in seconds and are compared against the matching PlayerPrefs timestamps
    /// in MayShowOffer.
    /// </summary>
    public static double minTimeBetweenVideoRewardsOffer = 180.0; //3 minutes
    public static double minTimeBetweenVideoRewardsImpression = 180.0; //3 minutes
    public static double minTimeBetweenVideoRewardsDenial = 180.0; //3 minutes

    public static int minRunsBetweenTestDrive = 2;
    /// <summary>
    /// Once the run count passes the minimum, the pre-game offer fires with chance 1/average. For
    /// example, 5.0 gives 20% per eligible run, and zero or less means every eligible run.
    /// </summary>
    public static double averageRunsBetweenTestDrive = 5.0;

    /// <summary>
    /// Idle time after which the pre-game run count restarts at 1.
    /// </summary>
    public static double minRunResetTime = 86400.0; //24 hours

    public static double coinRewardProbability = 0.9;
    public static double dynamiteRewardProbability = 0.9;
    public static double menuRewardProbability = 0.9;
    public static int maxCoinsForCoinReward = 50;

    public static int coinRewardAmount = 500;
    public static int dynamiteRewardAmount = 3;

    public static bool tvFirst = true;

    /// <summary>
    /// A nonzero value means disabled; these are read through InterstitialsDisabled and
    /// LaunchInterstitialsDisabled.
    /// </summary>
    public static int disableInterstitials = 1;
    public static int disableLaunchInterstitials = 1;

    public static string network = "unityads";
    public static string offers = "none"; //none, tapjoy, or adcolony
    public static string admobId = GameGlobals.admobInterstitialAdUnitId;

    // load remote configuration
    public static void LoadConstants()
    {
        // Runs only once PlayerData records that rewards were enabled, which SaveConstants sets.
        // Each value falls back to its current field value when its key is missing.
        if (!PlayerData.Instance.rewardsEnabled.Value)
            return;

        rewardsEnabled = true;
       
        network = PlayerPrefs.GetString("rv_network", network);
        offers = PlayerPrefs.GetString("rv_offers", offers);
        admobId = PlayerPrefs.GetString("rv_admobId", admobId);

        // Doubles are stored and read as float, so these values round-trip at float precision.
        minTimeBetweenVideoRewardsOffer = PlayerPrefs.GetFloat("rv_mtbvro", (float)minTimeBetweenVideoRewardsOffer);
        minTimeBetweenVideoRewardsImpression = PlayerPrefs.GetFloat("rv_mtbvri", (float)minTimeBetweenVideoRewardsImpression);
        minTimeBetweenVideoRewardsDenial = PlayerPrefs.GetFloat("rv_mtbvrd", (float)minTimeBetweenVideoRewardsDenial);

        minRunsBetweenTestDrive = PlayerPrefs.GetInt("rv_mrbtd", minRunsBetweenTestDrive);
        averageRunsBetweenTestDrive = PlayerPrefs.GetFloat("rv_arbtd", (float)averageRunsBetweenTestDrive);

        minRunResetTime = PlayerPrefs.GetFloat("rv_mrrt", (float)minRunResetTime);

        maxCoinsForCoinReward = PlayerPrefs.GetInt("rv_mcfcr", maxCoinsForCoinReward);
        // The reward amounts come from PlayerData rather than PlayerPrefs.
        coinRewardAmount = (int)(PlayerData.Instance.rv_cra.Value);
        dynamiteRewardAmount = (int)(PlayerData.Instance.rv_dra.Value);

        coinRewardProbability = PlayerPrefs.GetFloat("rv_crp", (float)coinRewardProbability);
        dynamiteRewardProbability = PlayerPrefs.GetFloat("rv_drp", (float)dynamiteRewardProbability);
        menuRewardProbability = PlayerPrefs.GetFloat("rv_mrp", (float)menuRewardProbability);

        disableInterstitials = PlayerPrefs.GetInt("rv_di", disableInterstitials);
        disableLaunchInterstitials = PlayerPrefs.GetInt("rv_dli", disableLaunchInterstitials);
    }

    // save remote configuration
    public static void SaveConstants()
    {
        if (!rewardsEnabled)
            return;

		PlayerPrefs.SetString("rv_network", network);
		PlayerPrefs.SetString("rv_offers", offers);
        PlayerPrefs.SetString("rv_admobId", admobId);

        PlayerPrefs.SetFloat("rv_mtbvro", (float)minTimeBetweenVideoRewardsOffer);
        PlayerPrefs.SetFloat("rv_mtbvri", (float)minTimeBetweenVideoRewardsImpression);
        PlayerPrefs.SetFloat("rv_mtbvrd", (float)minTimeBetweenVideoRewardsDenial);

        PlayerPrefs.SetInt("rv_mrbtd", minRunsBetweenTestDrive);
        PlayerPrefs.SetFloat("rv_arbtd", (float)averageRunsBetweenTestDrive);

        PlayerPrefs.SetFloat("rv_mrrt", (float)minRunResetTime);

        PlayerPrefs.SetInt("rv_mcfcr", maxCoinsForCoinReward);

        PlayerPrefs.SetFloat("rv_crp", (float)coinRewardProbability);
        PlayerPrefs.SetFloat("rv_drp", (float)dynamiteRewardProbability);
        PlayerPrefs.SetFloat("rv_mrp", (float)menuRewardProbability);

        PlayerPrefs.SetInt("rv_di", disableInterstitials);
        PlayerPrefs.SetInt("rv_dli", disableLaunchInterstitials);

        PlayerData.Instance.rv_cra.Value = coinRewardAmount;
        PlayerData.Instance.rv_dra.Value = dynamiteRewardAmount;

        // Sets the flag that LoadConstants checks, so these saved values are reloaded on later
        // launches.
        PlayerData.Instance.rewardsEnabled.Value = true;
    }

    public static void LoadFromGameVars()
    {
        var rvHt = GameVars.GetObject("rv") as System.Collections.Hashtable;

        // Applies the remote table only when all fourteen numeric keys are present. The three
        // string settings are optional and keep their current values when absent. On success,
        // rewards are enabled and everything is saved.
        if (rvHt != null && rvHt.HasAllKeys("mtbvro", "mtbvri", "mtbvrd", "mrbtd", "arbtd", "mrrt", "mcfcr", "cra", "dra", "crp", "drp", "mrp", "di", "dli"))
        {
            // all config keys are available
			network = rvHt.GetString("network", network);
			offers = rvHt.GetString("offers", offers);
            admobId = rvHt.GetString("admobId", admobId);

            minTimeBetweenVideoRewardsOffer = rvHt.GetFloat("mtbvro", (float)minTimeBetweenVideoRewardsOffer);
            minTimeBetweenVideoRewardsImpression = rvHt.GetFloat("mtbvri", (float)minTimeBetweenVideoRewardsImpression);
            minTimeBetweenVideoRewardsDenial = rvHt.GetFloat("mtbvrd", (float)minTimeBetweenVideoRewardsDenial);

            minRunsBetweenTestDrive = rvHt.GetInt("mrbtd", minRunsBetweenTestDrive);
            averageRunsBetweenTestDrive = rvHt.GetFloat("arbtd", (float)averageRunsBetweenTestDrive);

            minRunResetTime = rvHt.GetFloat("mrrt", (float)minRunResetTime);

            maxCoinsForCoinReward = rvHt.GetInt("mcfcr", maxCoinsForCoinReward);

            coinRewardProbability = rvHt.GetFloat("crp", (float)coinRewardProbability);
            dynamiteRewardProbability = rvHt.GetFloat("drp", (float)dynamiteRewardProbability);
            menuRewardProbability = rvHt.GetFloat("mrp", (float)menuRewardProbability);

            coinRewardAmount = rvHt.GetInt("cra", coinRewardAmount);
            dynamiteRewardAmount = rvHt.GetInt("dra", dynamiteRewardAmount);

            disableInterstitials = rvHt.GetInt("di", disableInterstitials);
            disableLaunchInterstitials = rvHt.GetInt("dli", disableLaunchInterstitials);

            rewardsEnabled = true;

            SaveConstants();
        }
    }

    public static double SecondsSinceEpoch
    {
        get
        {
            // Subtracting two DateTime values ignores their Kind, so this gives UTC seconds since
            // the Unix epoch.
            return (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
        }
    }

    public static double GetPlayerPrefsSeconds(string key, double defaultVal)
    {
        // A missing key, or a string that isn't a whole number, yields defaultVal; otherwise the
        // parsed value is returned as seconds.
        string secondsString = PlayerPrefs.GetString(key, null);
        long seconds = (long)defaultVal;

        if (secondsString == null || !long.TryParse(secondsString, out seconds))
            return defaultVal;

        return seconds;
    }

    public static void SetPlayerPrefsSeconds(string key, double val)
    {
        // Truncates to whole seconds and writes PlayerPrefs to disk right away.
        PlayerPrefs.SetString(key, ((long)val).ToString());
        PlayerPrefs.Save();
    }

    static bool CheckCoolOff(string key, double now, double minTime)
    {
        // A key that was never written reads as 0, so its elapsed time is huge and the cooldown
        // counts as passed.
        double lastExposedTime = GetPlayerPrefsSeconds(key, 0d);

        // check for lastExposedTime being after now, which can happen due to system time changes.
        // if that's the case, we'll just reset the lastTime back to now.
        if (lastExposedTime > now)
            SetPlayerPrefsSeconds(key, now);

        // When the stored time was in the future, the difference is negative, so with a positive
        // minTime this call returns false. Later calls measure from the reset value.
        bool canShow = (now - lastExposedTime) >= minTime;

	    return canShow;
    }

    public static bool MayShowOffer()
    {
        double now = SecondsSinceEpoch;

        bool offerCoolOff = CheckCoolOff("lastVideoRewardTicks", now, minTimeBetweenVideoRewardsOffer);
        bool impressionCoolOff = CheckCoolOff("lastVideoImpressionTicks", now, minTimeBetweenVideoRewardsImpression);
        bool denialCoolOff = CheckCoolOff("lastVideoDenialTicks", now, minTimeBetweenVideoRewardsDenial);

        // All three cooldowns must have passed. For example, an offer shown 100 seconds ago, with
        // the default 180, blocks every offer kind.
        return (offerCoolOff && impressionCoolOff && denialCoolOff);
    }

    private static void RewardVideoOfferShown()
    {
        SetPlayerPrefsSeconds("lastVideoRewardTicks", SecondsSinceEpoch);
    }

    public static void RewardVideoImpressionShown()
    {
        SetPlayerPrefsSeconds("lastVideoImpressionTicks", SecondsSinceEpoch);
    }

    public static void RewardVideoDenied()
    {
        SetPlayerPrefsSeconds("lastVideoDenialTicks", SecondsSinceEpoch);
    }

    public enum RewardType
    {
        None = 0,
        Coins = 1,
        Dynamite = 2
    }

    public static bool CheckForPostGameRewardOffer(int coinsCollected, out RewardType rewardType, out int rewardAmount)
    {
        rewardType = RewardType.None;
        rewardAmount = 0;

        if (!rewardsEnabled)
        {
            return false;
        }

        if (MayShowOffer())
        {
            // Dynamite is tried first, and only for players who have none. If that roll fails, a
            // coin reward is still tried when coinsCollected is at most maxCoinsForCoinReward.
            if (PlayerData.Instance.Dynamite.Count == 0 && dynamiteRewardAmount > 0 && UnityEngine.Random.value <= dynamiteRewardProbability)
            {
                rewardType = RewardType.Dynamite;
                rewardAmount = dynamiteRewardAmount;
            }
            else if (coinsCollected <= maxCoinsForCoinReward)
            {
                if (UnityEngine.Random.value <= coinRewardProbability)
                {
                    rewardType = RewardType.Coins;
                    rewardAmount = coinRewardAmount;
                }
            }
        }

        // A chosen reward with amount 0 also returns false, with rewardType left set.
        if (rewardType == RewardType.None || rewardAmount == 0)
        {
            return false;
        }

        return true;
    }

    public static void PostGameRewardOfferShown()
    {
        RewardVideoOfferShown();
    }

    public static bool CheckForPreGameRewardOffer()
    {
        if (!rewardsEnabled)
            return false;

        // Skipped while PlayerData already holds a test drive value.
        if (PlayerData.Instance.TestDrive.Value != string.Empty)
            return false;

        // don't show if player has enough coins to buy all the "testest drive" cars.
        if (!PlayerCar.CanTestDriveCar())
            return false;

        bool exposeRewardedVideo = false;
        double now = RewardConstants.SecondsSinceEpoch;
        double lastExposedTime = RewardConstants.GetPlayerPrefsSeconds("lastTestDriveRunTicks", 0d);
        // Counts this run on top of the stored count.
        int runsSinceExposure = PlayerPrefs.GetInt("testDriveRuns", 0) + 1;

        // Every call past the early returns stores now as lastTestDriveRunTicks, so this measures
        // the gap since the previous check, not since the last exposure. For example, a gap of
        // more than 86400 seconds restarts the count at 1.
        if ((now - lastExposedTime) >= RewardConstants.minRunResetTime)
        {
            runsSinceExposure = 1;
        }

        // Trace with defaults: a stored count of 2 becomes 3, which exceeds 2, so a roll under 0.2
        // exposes the offer and resets the count to 0; otherwise 3 is stored.
        if (RewardConstants.MayShowOffer() && runsSinceExposure > RewardConstants.minRunsBetweenTestDrive) {
            if (RewardConstants.averageRunsBetweenTestDrive <= 0 || UnityEngine.Random.value < (1.0 / RewardConstants.averageRunsBetweenTestDrive)) {
                exposeRewardedVideo = true;
                runsSinceExposure = 0;
            }
        }

        // Written on each call that gets past the early returns, whether or not the offer is
        // exposed.
        PlayerPrefs.SetInt("testDriveRuns", runsSinceExposure);
        RewardConstants.SetPlayerPrefsSeconds("lastTestDriveRunTicks", now);

        return exposeRewardedVideo;
    }

    public static void PreGameRewardOfferShown()
    {
        // Clears the run count again and starts the offer cooldown.
        PlayerPrefs.SetInt("testDriveRuns", 0);

        RewardVideoOfferShown();
    }

    public static bool CheckForMenuRewardOffer()
    {
        if (!rewardsEnabled)
            return false;

        if (PlayerData.Instance.TestDrive.Value != string.Empty)
            return false;

        // don't show if player has enough coins to buy all the "testest drive" cars.
        if (!PlayerCar.CanTestDriveCar())
            return false;

        bool showRewardedVideo = false;

        // The menu offer has no run counting, only the cooldowns and one roll against
        // menuRewardProbability.
        if (MayShowOffer() && UnityEngine.Random.value <= menuRewardProbability)
        {
            showRewardedVideo = true;
        }

        return showRewardedVideo;
    }

    public static void MenuRewardOfferShown()
    {
        RewardVideoOfferShown();
    }

    public static void ResetTestDriveRunCounter()
    {
        PlayerPrefs.SetInt("testDriveRuns", 0);
        PlayerPrefs.Save();
    }

    public static string AdmobId{
        get{ return admobId; }
    }
    
    public static bool InterstitialsDisabled{
        // Any nonzero setting counts as disabled.
        get{ return disableInterstitials != 0; }
    }
    
    public static bool LaunchInterstitialsDisabled{
        get{ return disableLaunchInterstitials != 0; }
    }
	
	public static string ActiveNetwork{
		get{ return network; }
	}

	public static string ActiveOffers{
		get{ return offers; }
	}
    
};
