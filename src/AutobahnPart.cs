using UnityEngine;

/// <summary>
/// A straight stretch of the road along z; lanes lie side by side along x.
/// </summary>
public class AutobahnPart
{
	private readonly float mLaneWidth;

	public AutobahnPart(float laneWidth)
	{
		mLaneWidth = laneWidth;
	}

	public Vector3 GetCarPosition(float position, float lane)
	{
		return new Vector3(lane * mLaneWidth, 0f, position);
	}

	public Quaternion GetCarRotation(float position)
	{
		return Quaternion.identity;
	}
}
