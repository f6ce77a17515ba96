/*
 * Persistent singleton that links the offer rules in RewardConstants to ad availability and
 * analytics. Each availability check first asks RewardConstants whether an offer is due, then asks
 * GameScene whether a video is ready for that placement. The post-game check stores the chosen
 * reward in RewardType and RewardAmount, and the pre-game and menu checks pick TestCar. The
 * OfferShown methods, StartPlaying and RewardAccepted read those fields to report reward.offered,
 * reward.shown and reward.completed events.
 */
using UnityEngine;

public class RewardedVideoController : MonoBehaviour
{
    private static RewardedVideoController msInstance;

    public string TestCar = string.Empty;

    public RewardConstants.RewardType RewardType;
    public int RewardAmount;

    public static RewardedVideoController Instance
    {
        get
        {
            // Creates a host object on first access and keeps it across scene loads.
            if(msInstance == null)
            {
                var go = new GameObject("RewardedVideoController");
                msInstance = go.AddComponent<RewardedVideoController>();
                DontDestroyOnLoad(go);
            }
            return msInstance;
        }
    }

    void Awake()
    {
        // A second copy destroys itself, so the first stays the single instance.
        if(msInstance != null)
        {
            Debug.LogError("WARNING: RewardedVideoController object recreated");
            Destroy(gameObject);
            return;
        }
        msInstance = this;
        DontDestroyOnLoad(this);
    }

    public void Start()
    {
        msInstance = this;
    }

    public bool CheckPostGameRewardedVideoAvailability()
    {
        // The out arguments overwrite RewardType and RewardAmount on every call, even when no
        // offer results.
        bool available = RewardConstants.CheckForPostGameRewardOffer((int) PlayerCar.active.coinsCollected, out RewardType, out RewardAmount);
        if (available)
            return GameScene.IsRewardedVideoAvailable(RewardType == RewardConstants.RewardType.Dynamite ? "dynamite" : "coins");

        return false;
    }

    public bool CheckPreGameRewardedVideoAvailability()
    {
        // This eligibility check already updates or clears the stored pre-game run count, even if
        // no video turns out to be available.
        bool available = RewardConstants.CheckForPreGameRewardOffer();
        if (available)
        {
            PlayerCar car = PlayerCar.PickRandomTestDriveCar();
            // When no car is picked, TestCar keeps its previous value.
            if (car != null)
                TestCar = car.modelName;
            return GameScene.IsRewardedVideoAvailable("car");
        }

        return false;
    }
    
    public bool CheckMenuRewardedVideoAvailability()
    {
        bool available = RewardConstants.CheckForMenuRewardOffer();
        // The menu offer is only considered while interstitials are disabled.
        if (available && RewardConstants.InterstitialsDisabled)
        {
            PlayerCar car = PlayerCar.PickRandomTestDriveCar();
            if (car != null)
                TestCar = car.modelName;
            return GameScene.IsRewardedVideoAvailable("car_menu");
        }

        return false;
    }

    public void PostGameOfferShown()
    {
        GameScene.TVBeforeStart = false;
        RewardConstants.PostGameRewardOfferShown();

        string offerLocation = "postgame";
        string rewardType = RewardType == RewardConstants.RewardType.Coins ? "coins" : "dynamite";

        AnalyticsProvider.CustomEvent("reward.offered", "location", offerLocation, "type", rewardType);
    }

    public void PreGameOfferShown()
    {
        RewardConstants.PreGameRewardOfferShown();
        AnalyticsProvider.CustomEvent("reward.offered", "location", "pregame", "type", "car");
    }

    public void MenuOfferShown()
    {
        RewardConstants.MenuRewardOfferShown();
        AnalyticsProvider.CustomEvent("reward.offered", "location", "menu", "type", "car");
    }

    public void StartPlaying(string ofLoc = "postgame")
    {
        // Any type other than Coins, including None, is reported as dynamite.
        string rewardType = (RewardType == RewardConstants.RewardType.Coins ? "coins" : "dynamite");

        // Pre-game and menu offers are always reported as car.
        if (ofLoc == "pregame" || ofLoc == "menu")
            rewardType = "car";

        AnalyticsProvider.CustomEvent("reward.shown", "location", ofLoc, "type", rewardType);
    }

    public void RewardAccepted(string ofLoc = "postgame")
    {
        string rewardType = (RewardType == RewardConstants.RewardType.Coins ? "coins" : "dynamite");

        if (ofLoc == "pregame" || ofLoc == "menu")
            rewardType = "car";

        AnalyticsProvider.CustomEvent("reward.completed", "location", ofLoc, "type", rewardType);
    }

};
