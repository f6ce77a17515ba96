/*
 * Transitions are registered as from-to pairs, and ChangeState checks the current-to-target pair
 * against them, so even staying in the same state needs its own pair. OnStateEnter filters the one
 * stream of entered states, so a subscriber sees only entries made after it subscribes.
 */
using System.Collections.Generic;
using UniRx;

/// <summary>
/// Changes state only along the transitions allowed, and then tells the OnStateEnter subscribers.
/// </summary>
public class ReactiveStateMachine<T>
{
	private readonly HashSet<KeyValuePair<T, T>> mAllowedTransitions = new HashSet<KeyValuePair<T, T>>();

	private readonly Subject<T> mStateEntered = new Subject<T>();

	private T mCurrentState;

	public ReactiveStateMachine(T initialState)
	{
		mCurrentState = initialState;
	}

	public T CurrentState
	{
		get { return mCurrentState; }
	}

	public void AllowTransition(T from, T to)
	{
		mAllowedTransitions.Add(new KeyValuePair<T, T>(from, to));
	}

	public bool ChangeState(T to)
	{
		// Example: with only PreGame to Playing allowed, ChangeState(GameOver) from PreGame
		// returns false and nothing is emitted.
		if (!mAllowedTransitions.Contains(new KeyValuePair<T, T>(mCurrentState, to)))
		{
			return false;
		}
		// The state is set before emitting, so subscribers read the new CurrentState.
		mCurrentState = to;
		mStateEntered.OnNext(to);
		return true;
	}

	public IObservable<T> OnStateEnter(T state)
	{
		return mStateEntered.Where(entered => EqualityComparer<T>.Default.Equals(entered, state));
	}
}
