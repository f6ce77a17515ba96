/*
 * Awake registers the instance and hides the panel. SetRewards builds the reward text used by both
 * the offer and OnSuccess, so OnSuccess shows whatever SetRewards last stored. Show stores the two
 * callbacks, which the button handlers invoke after hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The post-game video offer. Closed until Show; each of its two buttons closes it and calls its
/// action.
/// </summary>
public class TVPanel : MonoBehaviour
{
	private static TVPanel msInstance;

	[SerializeField]
	private Text m_OfferText;

	[SerializeField]
	private Text m_SuccessText;

	private string mReward;

	private Action mOnWatch;

	private Action mOnDecline;

	public static TVPanel Instance
	{
		get { return msInstance; }
	}

	private void Awake()
	{
		msInstance = this;
		gameObject.SetActive(false);
	}

	public void SetRewards(RewardConstants.RewardType rewardType, ELong amount)
	{
		// Example: Coins with 500 gives "500 coins", and any other type with 500 gives "500
		// dynamite".
		mReward = (long)amount + (rewardType == RewardConstants.RewardType.Coins ? " coins" : " dynamite");
		m_OfferText.text = "Watch a video for " + mReward;
	}

	public void Show(Action onWatch, Action onDecline)
	{
		mOnWatch = onWatch;
		mOnDecline = onDecline;
		gameObject.SetActive(true);
	}

	public void WatchPressed()
	{
		gameObject.SetActive(false);
		// The panel is hidden before the callback runs, so a callback that calls Show again leaves
		// it visible.
		mOnWatch();
	}

	public void DeclinePressed()
	{
		gameObject.SetActive(false);
		mOnDecline();
	}

	public void OnSuccess()
	{
		m_SuccessText.text = mReward + " granted";
	}
}
