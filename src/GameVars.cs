/*
 * Keeps a list of key-value blocks, each a compressed JSON object, and mirrors them to a per-user
 * file as the blocks' compressed bytes written back to back. Init sets the file path from the user
 * id and loads the file once. Update rebuilds the list from a comma-separated string of new base64
 * blocks and references to existing ones, then rewrites the file. Lookups scan the blocks in order
 * and return the first match. Hash lists each block's digest in the same order that the references
 * use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameVars
{
	/// <summary>
	/// Size of the shared buffer that every block is decompressed into.
	/// </summary>
	private static readonly int BUFFER_SIZE = 65535;

	private static string msUserId = null;

	private static string msFilePath = null;

	private static List<GameVars.VarBlock> msData = new List<GameVars.VarBlock>();

	/// <summary>
	/// Shared by every LoadFromBuffer call, so its contents are valid only until the next call.
	/// </summary>
	private static byte[] msZipBuffer = new byte[GameVars.BUFFER_SIZE];

	private static MD5Managed md5 = new MD5Managed();

	public static string Hash
	{
		get
		{
			// Blocks with digests a and b give "a,b". A block's position in this list is the index
			// that an "@n" entry in Update refers to.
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

	private static Hashtable LoadFromBuffer(byte[] buffer, ref int dataOffset, out string hashStr, out byte[] binData)
	{
		int startOffset = dataOffset;
		hashStr = null;
		binData = null;
		// Decompresses from dataOffset and advances it past the block; a length of 0 or less ends
		// the scan.
		int length = CLZF2.Decompress(GameVars.msZipBuffer, buffer, ref dataOffset);
		if (length <= 0)
		{
			return null;
		}
		char[] chars = System.Text.Encoding.UTF8.GetChars(GameVars.msZipBuffer, 0, length);
		// A block whose JSON is not an object also yields null, which stops DoLoad's loop.
		Hashtable hashtable = MicroJSON.jsonDecode(chars) as Hashtable;
		if (hashtable == null)
		{
			return null;
		}
		// The digest covers the decompressed JSON bytes, not the compressed ones.
		byte[] hash = GameVars.md5.ComputeHash(GameVars.msZipBuffer, 0, length);
		string hashText = string.Empty;
		for (int i = 0; i < hash.Length; i++)
		{
			hashText += string.Format("{0:x2}", hash[i]);
		}
		hashStr = hashText;
		int blockLength = dataOffset - startOffset;
		// When the block is the whole buffer, the array is reused; otherwise the block's
		// compressed span is copied. For example, offsets 0 to 120 in a 300-byte file copy 120
		// bytes.
		if (startOffset == 0 && buffer.Length == blockLength)
		{
			binData = buffer;
		}
		else
		{
			binData = new byte[blockLength];
			Buffer.BlockCopy(buffer, startOffset, binData, 0, blockLength);
		}
		return hashtable;
	}

	private static bool DoLoad()
	{
		// Cleared first, so a missing file or a read error leaves no blocks.
		GameVars.msData.Clear();
		if (GameVars.msFilePath == null || !File.Exists(GameVars.msFilePath))
		{
			return false;
		}
		try
		{
			byte[] fileData = File.ReadAllBytes(GameVars.msFilePath);
			string hash;
			byte[] bytes;
			int offset = 0;
			Hashtable hashtable;
			// Blocks are read back to back until one fails to decode; any bytes after that are
			// ignored.
			while ((hashtable = GameVars.LoadFromBuffer(fileData, ref offset, out hash, out bytes)) != null)
			{
				GameVars.VarBlock item = new GameVars.VarBlock
				{
					data = hashtable,
					hash = hash,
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

	public static void Init(string userId)
	{
		if (GameVars.msUserId != null)
		{
			return;
		}
		// Set before loading, so only the first call takes effect even if loading throws.
		GameVars.msUserId = userId;
		try
		{
			string filesDir = BundleVersionBindings.FilesDir;
			// For example, user id "abc" maps to "abc.vars" in FilesDir.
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
			List<GameVars.VarBlock> blocks = new List<GameVars.VarBlock>();
			// An empty string leaves no blocks and truncates the file.
			if (dataStr.Length > 0)
			{
				string[] entries = dataStr.Split(new char[]
				{
					','
				});
				for (int i = 0; i < entries.Length; i++)
				{
					string entry = entries[i];
					// An empty entry or a lone "@" reuses the existing block at the same position,
					// and "@n" reuses existing block n. For example, ",@0" keeps block 0 and then
					// block 0 again.
					if (string.IsNullOrEmpty(entry) || entry[0] == '@')
					{
						int index = i;
						if (entry.Length > 1)
						{
							index = Convert.ToInt32(entry.Substring(1));
						}
						if (index >= 0 && index < GameVars.msData.Count)
						{
							blocks.Add(GameVars.msData[index]);
						}
						else
						{
							// Bad references are dropped, so the blocks after them shift down one
							// position.
							Debug.LogError("[GameVars] Referenced block out of index");
						}
					}
					else
					{
						// Any other entry is a base64 compressed block; one that fails to decode
						// is skipped without a log.
						byte[] blockData = Convert.FromBase64String(entry);
						string hash;
						byte[] bytes;
						int offset = 0;
						Hashtable data;
						if ((data = GameVars.LoadFromBuffer(blockData, ref offset, out hash, out bytes)) != null)
						{
							GameVars.VarBlock item = new GameVars.VarBlock
							{
								data = data,
								hash = hash,
								bytes = bytes
							};
							blocks.Add(item);
						}
					}
				}
			}
			// The list is replaced only after every entry has parsed; a bad index or base64 string
			// throws to the catch and leaves the old list.
			GameVars.msData = blocks;
			// The file is recreated from each block's compressed bytes, in list order.
			using (FileStream fileStream = new FileStream(GameVars.msFilePath, FileMode.Create))
			{
				for (int j = 0; j < GameVars.msData.Count; j++)
				{
					byte[] blockBytes = GameVars.msData[j].bytes;
					fileStream.Write(blockBytes, 0, blockBytes.Length);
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

	public static object GetObject(string key)
	{
		// Earlier blocks win when several hold the same key.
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

	public static string GetString(string key, string defaultValue = null)
	{
		// Non-string values count as missing and yield defaultValue.
		string value = GameVars.GetObject(key) as string;
		if (value == null)
		{
			return defaultValue;
		}
		return value;
	}

	/// <summary>
	/// data is the decoded object, hash its digest, and bytes the compressed block as stored in the
	/// file.
	/// </summary>
	private struct VarBlock
	{
		public Hashtable data;

		public string hash;

		public byte[] bytes;
	}
}
