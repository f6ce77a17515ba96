using UniRx;

/// <summary>
/// A state that is on or off; Changed tells each change.
/// </summary>
public class ReactiveBinaryState : IBinaryStateObservable
{
	private readonly Subject<bool> mChanged = new Subject<bool>();

	private bool mEnabled;

	public ReactiveBinaryState(bool enabled)
	{
		mEnabled = enabled;
	}

	public bool Enabled
	{
		get { return mEnabled; }
	}

	public IObservable<bool> Changed
	{
		get { return mChanged; }
	}

	public void Enable()
	{
		Set(true);
	}

	public void Disable()
	{
		Set(false);
	}

	private void Set(bool enabled)
	{
		if (mEnabled == enabled)
		{
			return;
		}
		mEnabled = enabled;
		mChanged.OnNext(enabled);
	}
}
