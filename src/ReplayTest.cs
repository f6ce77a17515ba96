/*
 * Records a Rigidbody's pose for numFrames physics steps, then makes the body kinematic and
 * replays those poses in a loop, logging the position before and after each step. FixedUpdate
 * records or applies the pose for mCurFrame, and the Start coroutine resumes after the physics
 * step to advance the counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReplayTest : MonoBehaviour
{
    static readonly WaitForFixedUpdate ksWaitForFixedUpdate = new WaitForFixedUpdate();
 
    int mCurFrame;
    List<Vector3> mPositions = new List<Vector3>();
    List<Quaternion> mRotations = new List<Quaternion>();
    bool mRecording = true;

    public int numFrames = 100;

    void FixedUpdate()
    {
        Debug.Log(string.Format("Pre-Frame {0}: {1}", mCurFrame, transform.position));
        Rigidbody rb = GetComponent<Rigidbody>();
        if(mRecording)
        {
            mPositions.Add(rb.position);
            mRotations.Add(rb.rotation);
        }
        else
        {
            rb.isKinematic = true;
            if(mCurFrame < mPositions.Count)
            {
                rb.position = mPositions[mCurFrame];
                rb.rotation = mRotations[mCurFrame];
            }
        }
    }

	IEnumerator Start()
    {
        while(true)
        {
            yield return ksWaitForFixedUpdate;

            Debug.Log(string.Format("Post-Frame {0}: {1}", mCurFrame, transform.position));
            ++mCurFrame;
            // The counter wraps to 0 after numFrames steps, so exactly numFrames poses are
            // recorded and playback repeats every numFrames steps.
            if(mCurFrame >= numFrames)
            {
                mCurFrame = 0;
                mRecording = false;
            }
        }
    }
}
