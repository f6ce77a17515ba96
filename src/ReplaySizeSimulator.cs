using UnityEngine;

public class ReplaySizeSimulator : MonoBehaviour
{
    /// <summary>
    /// 4 bytes times 7 values per active body.
    /// </summary>
    static public readonly int ksSizePerActiveBody = 4 * 7;

	int mTotalSteps, mSteps;
	int mSize;//per body per physics update created

	int mUpdateCalls = 0;
	int mFixedUpdateCalls = 0;
}
