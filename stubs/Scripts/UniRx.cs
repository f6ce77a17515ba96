// Replacement for the UniRx library: only the members the game calls, handing on to System.Reactive.
// Subscribe(Action<T>) is System.Reactive's own.
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public abstract class SubjectBase<T> : ISubject<T>
	{
		private readonly ISubject<T> mSubject;

		protected SubjectBase(ISubject<T> subject)
		{
			mSubject = subject;
		}

		public void OnNext(T value)
		{
			mSubject.OnNext(value);
		}

		public void OnError(Exception error)
		{
			mSubject.OnError(error);
		}

		public void OnCompleted()
		{
			mSubject.OnCompleted();
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			return mSubject.Subscribe(observer);
		}
	}

	public class Subject<T> : SubjectBase<T>
	{
		public Subject() : base(new System.Reactive.Subjects.Subject<T>())
		{
		}
	}

	/// <summary>
	/// Keeps the last value and hands it, with the completion, to late subscribers too.
	/// </summary>
	public class AsyncSubject<T> : SubjectBase<T>
	{
		public AsyncSubject() : base(new System.Reactive.Subjects.AsyncSubject<T>())
		{
		}
	}

	/// <summary>
	/// A subscriber gets the current value, then each change.
	/// </summary>
	public class ReactiveProperty<T> : IObservable<T>
	{
		private readonly BehaviorSubject<T> mSubject;

		public ReactiveProperty() : this(default(T))
		{
		}

		public ReactiveProperty(T initialValue)
		{
			mSubject = new BehaviorSubject<T>(initialValue);
		}

		public T Value
		{
			get { return mSubject.Value; }
			set
			{
				if (!EqualityComparer<T>.Default.Equals(value, mSubject.Value))
				{
					mSubject.OnNext(value);
				}
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			return mSubject.Subscribe(observer);
		}
	}

	public static class Observable
	{
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Rx.Where(source, predicate);
		}

		/// <summary>
		/// An observable of the first item, which then completes.
		/// </summary>
		public static IObservable<T> First<T>(this IObservable<T> source)
		{
			return Rx.FirstAsync(source);
		}

		public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector)
		{
			return Rx.SelectMany(source, selector);
		}
	}

	public static class DisposableExtensions
	{
		/// <summary>
		/// Disposes the subscription when the component's GameObject is destroyed.
		/// </summary>
		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			ObservableDestroyTrigger trigger = component.GetComponent<ObservableDestroyTrigger>();
			if (trigger == null)
			{
				trigger = component.gameObject.AddComponent<ObservableDestroyTrigger>();
			}
			trigger.disposables.Add(disposable);
			return disposable;
		}
	}

	public class ObservableDestroyTrigger : MonoBehaviour
	{
		internal readonly CompositeDisposable disposables = new CompositeDisposable();

		private void OnDestroy()
		{
			disposables.Dispose();
		}
	}
}
