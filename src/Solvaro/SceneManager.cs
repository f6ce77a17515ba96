/*
 * Publishes the active scene-root component through reactive streams so other code can wait for
 * it. Awake makes the newest instance active, and OnDestroy clears it. Instance yields one
 * non-null instance, the current one, and NextScene yields the next different one. AfterFirstFrame
 * signals once Start has waited out any requested delay plus one frame.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UniRx;

namespace Solvaro {

public class SceneManager : MonoBehaviour 
{
    private AsyncSubject<SceneManager> mAfterFirstFrame = new AsyncSubject<SceneManager>();
    
    private static ReactiveProperty<SceneManager> msActive = new ReactiveProperty<SceneManager>();
    public static SceneManager Active { get { return msActive.Value; } }

    public static IObservable<SceneManager> Instance
    {
        get
        {
            // A ReactiveProperty hands its current value to new subscribers, so this fires at once
            // when an instance is already active.
            return msActive.Where(instance => instance != null).First();
        }
    }
    
    public static IObservable<SceneManager> NextScene
    {
        get
        {
            // The current instance is captured when the property is read, not when the stream is
            // subscribed.
            SceneManager curScene = msActive.Value;
            return msActive.Where (instance => instance != null && instance != curScene).First();
        }
    }
    
    public IObservable<SceneManager> AfterFirstFrame { get { return mAfterFirstFrame; } }
    
    private bool mDelayFirstFrame = false;
    private bool mFirstFrame = true;
	
	void Awake () 
    {
        msActive.Value = this;
    }
	
	IEnumerator Start () 
    {
        // DelayFirstFrame(true) only holds back the signal if it is set before this loop is
        // passed.
        while (mDelayFirstFrame)
        {
            yield return null;
        }
        
        // wait till first frame
        yield return null;

        mAfterFirstFrame.OnNext(this);
        mAfterFirstFrame.OnCompleted();
    }
    
    void OnDestroy()
    {
        if (msActive.Value == this)
            msActive.Value = null;
    }
    
    public void DelayFirstFrame(bool delay)
    {
        mDelayFirstFrame = delay;
    }
}

public static class SceneManagerExtensions 
{
    public static IObservable<SceneManager> AfterFirstFrame(this IObservable<SceneManager> sceneManager)
    {
        return sceneManager.SelectMany(s => s.AfterFirstFrame).First();
    }
}

}
