using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A recording, read by JsonUtility: for each physics step, the ids deleted and the objects added.
/// </summary>
[Serializable]
public class ReplayData
{
	public List<ReplayData.FrameData> frameData;

	[Serializable]
	public class FrameData
	{
		public List<uint> deletedObjects;

		public List<ReplayData.AddedObject> addedObjects;
	}

	[Serializable]
	public class AddedObject
	{
		public uint id;

		public string type;

		public Vector3 position;

		public Quaternion rotation;

		public Vector3 scale;
	}
}
