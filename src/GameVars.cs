using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Cache of remote config blocks, stored per user as compressed blocks written one after another in
/// "&lt;userId&gt;.vars".
/// </summary>
public class GameVars
{
	private static readonly int BUFFER_SIZE = 65535;

	private static string msUserId = null;

	private static string msFilePath = null;

	private static List<GameVars.VarBlock> msData = new List<GameVars.VarBlock>();

	/// <summary>
	/// One scratch buffer shared by every LoadFromBuffer call. It holds the last decompressed block
	/// until the next call.
	/// </summary>
	private static byte[] msZipBuffer = new byte[GameVars.BUFFER_SIZE];

	private static MD5Managed md5 = new MD5Managed();

	/// <summary>
	/// Block hashes joined with commas, in block order. Empty when there are no blocks.
	/// </summary>
	public static string Hash
	{
		get
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < GameVars.msData.Count; i++)
			{
				if (i != 0)
				{
					stringBuilder.Append(",");
				}
				stringBuilder.Append(GameVars.msData[i].hash);
			}
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Reads one block starting at dataOffset and moves it past that block. Returns null, with both
	/// out values null, when nothing decompresses or the JSON is not an object.
	/// </summary>
	private static Hashtable LoadFromBuffer(byte[] buffer, ref int dataOffset, out string hashStr, out byte[] binData)
	{
		int num = dataOffset;
		hashStr = null;
		binData = null;
		int num2 = CLZF2.Decompress(GameVars.msZipBuffer, buffer, ref dataOffset);
		if (num2 <= 0)
		{
			return null;
		}
		char[] chars = System.Text.Encoding.UTF8.GetChars(GameVars.msZipBuffer, 0, num2);
		Hashtable hashtable = MicroJSON.jsonDecode(chars) as Hashtable;
		if (hashtable == null)
		{
			return null;
		}
		// The hash covers the decompressed bytes, not the stored ones.
		byte[] array = GameVars.md5.ComputeHash(GameVars.msZipBuffer, 0, num2);
		string text = string.Empty;
		byte[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			byte b = array2[i];
			text += string.Format("{0:x2}", b);
		}
		hashStr = text;
		int num3 = dataOffset - num;
		// When the buffer is exactly one block, the array is reused without a copy.
		if (num == 0 && buffer.Length == num3)
		{
			binData = buffer;
		}
		else
		{
			binData = new byte[num3];
			Buffer.BlockCopy(buffer, num, binData, 0, num3);
		}
		return hashtable;
	}

	private static bool DoLoad()
	{
		// Cleared first, so a missing file leaves no blocks. An exception keeps the blocks read
		// before it.
		GameVars.msData.Clear();
		if (GameVars.msFilePath == null || !File.Exists(GameVars.msFilePath))
		{
			return false;
		}
		try
		{
			byte[] array = File.ReadAllBytes(GameVars.msFilePath);
			string text;
			byte[] bytes;
			int num = 0;
			Hashtable hashtable;
			// Stops at the first block that fails to decode and ignores any bytes after it.
			while ((hashtable = GameVars.LoadFromBuffer(array, ref num, out text, out bytes)) != null)
			{
				GameVars.VarBlock item = new GameVars.VarBlock
				{
					data = hashtable,
					hash = text,
					bytes = bytes
				};
				GameVars.msData.Add(item);
			}
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
			return false;
		}
		return true;
	}

	/// <summary>
	/// The first user id wins; later calls are ignored even with a different id.
	/// </summary>
	public static void Init(string userId)
	{
		if (GameVars.msUserId != null)
		{
			return;
		}
		GameVars.msUserId = userId;
		try
		{
			string filesDir = BundleVersionBindings.FilesDir;
			GameVars.msFilePath = Path.Combine(filesDir, userId + ".vars");
			GameVars.DoLoad();
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
	}

	public static bool Update(string dataStr)
	{
		if (dataStr == null)
		{
			return false;
		}
		try
		{
			List<GameVars.VarBlock> list = new List<GameVars.VarBlock>();
			if (dataStr.Length > 0)
			{
				string[] array = dataStr.Split(new char[]
				{
					','
				});
				for (int i = 0; i < array.Length; i++)
				{
					string text = array[i];
					if (string.IsNullOrEmpty(text) || text[0] == '@')
					{
						int num = i;
						if (text.Length > 1)
						{
							// A non-numeric index throws, and then the whole update returns false
							// with msData unchanged.
							num = Convert.ToInt32(text.Substring(1));
						}
						if (num >= 0 && num < GameVars.msData.Count)
						{
							list.Add(GameVars.msData[num]);
						}
						else
						{
							Debug.LogError("[GameVars] Referenced block out of index");
						}
					}
					else
					{
						byte[] array2 = Convert.FromBase64String(text);
						string text2;
						byte[] bytes;
						int num2 = 0;
						Hashtable data;
						// A new block that fails to decode is dropped without an error.
						if ((data = GameVars.LoadFromBuffer(array2, ref num2, out text2, out bytes)) != null)
						{
							GameVars.VarBlock item = new GameVars.VarBlock
							{
								data = data,
								hash = text2,
								bytes = bytes
							};
							list.Add(item);
						}
					}
				}
			}
			// Memory is replaced before the file is written, so a write error leaves the new
			// blocks in memory but returns false.
			GameVars.msData = list;
			using (FileStream fileStream = new FileStream(GameVars.msFilePath, FileMode.Create))
			{
				for (int j = 0; j < GameVars.msData.Count; j++)
				{
					byte[] bytes2 = GameVars.msData[j].bytes;
					fileStream.Write(bytes2, 0, bytes2.Length);
				}
				fileStream.Close();
			}
			return true;
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
		return false;
	}

	/// <summary>
	/// Searches blocks in order and the first one with the key wins.
	/// </summary>
	public static object GetObject(string key)
	{
		for (int i = 0; i < GameVars.msData.Count; i++)
		{
			Hashtable data = GameVars.msData[i].data;
			if (data != null && data.ContainsKey(key))
			{
				return data[key];
			}
		}
		return null;
	}

	/// <summary>
	/// A value that is not a string returns the default.
	/// </summary>
	public static string GetString(string key, string defaultValue = null)
	{
		string text = GameVars.GetObject(key) as string;
		if (text == null)
		{
			return defaultValue;
		}
		return text;
	}

	private struct VarBlock
	{
		public Hashtable data;

		public string hash;

		public byte[] bytes;
	}
}
