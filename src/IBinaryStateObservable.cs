/// <summary>
/// The read side of a binary state.
/// </summary>
public interface IBinaryStateObservable
{
	bool Enabled { get; }

	IObservable<bool> Changed { get; }
}
