/*
 * Spawns and removes scene objects from a recorded ReplayData, applying one recorded frame per
 * physics step. Awake loads the prefabs under the ReplayObjects resources folder into a name-keyed
 * table. StartPlayback swaps in new data and destroys anything spawned by an earlier playback.
 * FixedUpdate then applies the current frame's deletions and additions and advances the frame
 * counter. Recorded ids map to live objects through mTrackedObjects, which is the only link
 * between a frame's removals and the objects that earlier frames created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReplayPlayer : MonoBehaviour
{
    private Dictionary<string, GameObject> mPrefabs = new Dictionary<string, GameObject>();
    private ReplayData mReplayData;
    private Dictionary<UInt32, GameObject> mTrackedObjects = new Dictionary<UInt32, GameObject>();
    private bool mIsPlaying = false;
    private int mCurFrame = 0;

    static private ReplayPlayer msInstance = null;
    static public ReplayPlayer Instance
    {
        get { return msInstance; }
    }

    void Awake()
    {
        msInstance = this;

        GameObject[] prefabs = Resources.LoadAll<GameObject>("ReplayObjects");
        foreach (GameObject prefab in prefabs)
        {
            // Prefabs are keyed by name, so when two prefabs share a name only the last one loaded
            // is kept.
            mPrefabs[prefab.name] = prefab;
        }
    }

    void OnDestroy()
    {
        if (msInstance == this)
            msInstance = null;
    }

    public void StartPlayback(ReplayData data)
    {
        mIsPlaying = true;
        mReplayData = data;
        mCurFrame = 0;
        foreach (GameObject go in mTrackedObjects.Values)
            Destroy(go);
        mTrackedObjects.Clear();
    }

    void FixedUpdate()
    {
        if (!mIsPlaying || mReplayData == null || mReplayData.frameData == null)
            return;

        int frameNum = mCurFrame;
        // Past the last frame the counter keeps rising but nothing is spawned or removed, so
        // spawned objects stay where they are.
        if (frameNum < mReplayData.frameData.Count)
        {
            var frame = mReplayData.frameData[frameNum];
            if (frame.deletedObjects != null && frame.deletedObjects.Count > 0)
            {
                
                // Deletions run before additions, so an id that is removed and re-added in the
                // same frame gets a fresh object. Deletions for unknown ids are ignored.
                for (var i = 0; i < frame.deletedObjects.Count; ++i)
                {
                    var id = frame.deletedObjects[i];
                    if(mTrackedObjects.ContainsKey(id))
                    {
                        Destroy(mTrackedObjects[id]);
                        mTrackedObjects.Remove(id);
                    }
                }
            }
            if (frame.addedObjects != null && frame.addedObjects.Count > 0)
            {
                for (var i = 0; i < frame.addedObjects.Count; ++i)
                { 
                    var add = frame.addedObjects[i];
                    // Id 0 is never tracked. An add is dropped silently when its id is already
                    // live or when its type has no loaded prefab.
                    if (add.id == 0)
                        continue;
                    if (!mTrackedObjects.ContainsKey(add.id) && mPrefabs.ContainsKey(add.type))
                    {
                        var prefab = mPrefabs[add.type];
                        var go = Instantiate(prefab, add.position, add.rotation);
                        go.transform.localScale = add.scale;
                        mTrackedObjects[add.id] = go;
                    }
                }
            }
        }
        ++mCurFrame;
    }
}
