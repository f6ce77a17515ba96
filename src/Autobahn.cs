using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// The road: a row of straight parts along z, built in Start. OnReady emits the road once it is
/// built, to late subscribers too.
/// </summary>
public class Autobahn : MonoBehaviour
{
	[SerializeField]
	private int m_PartCount = 10;

	[SerializeField]
	private float m_PartLength = 100f;

	[SerializeField]
	private float m_LaneWidth = 3.5f;

	public Car overwriteCar;

	private readonly List<AutobahnPart> mParts = new List<AutobahnPart>();

	private readonly AsyncSubject<Autobahn> mOnReady = new AsyncSubject<Autobahn>();

	public IObservable<Autobahn> OnReady
	{
		get { return mOnReady; }
	}

	private void Start()
	{
		for (int i = 0; i < m_PartCount; i++)
		{
			mParts.Add(new AutobahnPart(m_LaneWidth));
		}
		mOnReady.OnNext(this);
		mOnReady.OnCompleted();
	}

	/// <summary>
	/// The part under the position; beyond the ends, the first or the last part.
	/// </summary>
	public AutobahnPart GetPart(float position)
	{
		return mParts[Math.Clamp((int)(position / m_PartLength), 0, mParts.Count - 1)];
	}

	public void InitPlayerCar(GameObject car, float position, int lane)
	{
		AutobahnPart part = GetPart(position);
		car.transform.position = part.GetCarPosition(position, lane);
		car.transform.rotation = part.GetCarRotation(position);
	}
}
