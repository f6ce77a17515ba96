/*
 * Reads recording.json from the working directory, parses it as ReplayData and hands it to the
 * ReplayPlayer singleton.
 */
using System.IO;
using UnityEngine;

public class ReplayTestScene : MonoBehaviour
{
    void Start()
    {
        var path = "recording.json";
        string json = File.ReadAllText(path);

        var data = JsonUtility.FromJson<ReplayData>(json);

        ReplayPlayer.Instance.StartPlayback(data);
    }
}
