// Replacements for small outside libraries the game uses: the EasyEditor inspector attribute (an
// editor attribute, no behaviour), the cloud-save metadata interface of the Google Play Games plug-in
// (the service is not rebuilt), MD5Managed (handing on to the framework's MD5), the lzf block decoder
// CLZF2 and the MicroJSON decoder (handing on to System.Text.Json). Only the members the game calls.
using System.Collections;
using System.Security.Cryptography;
using System.Text.Json;

namespace EasyEditor
{
	public class InspectorAttribute : Attribute
	{
		public string group;
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameMetadata
	{
	}
}

public class MD5Managed
{
	public byte[] ComputeHash(byte[] buffer)
	{
		return MD5.HashData(buffer);
	}

	public byte[] ComputeHash(byte[] buffer, int offset, int count)
	{
		return MD5.HashData(new ReadOnlySpan<byte>(buffer, offset, count));
	}
}

public static class CLZF2
{
	/// <summary>
	/// Decodes the block of the lzf utility's format that starts at offset: "ZV", then type 0 with a
	/// 2-byte big-endian length and the stored bytes, or type 1 with the compressed and uncompressed
	/// lengths and LZF data. Returns the decoded length and moves offset past the block; 0 at the end
	/// of the input or on a block that is not valid.
	/// </summary>
	public static int Decompress(byte[] output, byte[] input, ref int offset)
	{
		int i = offset;
		if (i + 5 > input.Length || input[i] != 'Z' || input[i + 1] != 'V' || input[i + 2] > 1)
		{
			return 0;
		}
		int length = (input[i + 3] << 8) | input[i + 4];
		if (input[i + 2] == 0)
		{
			if (i + 5 + length > input.Length || length > output.Length)
			{
				return 0;
			}
			Buffer.BlockCopy(input, i + 5, output, 0, length);
			offset = i + 5 + length;
			return length;
		}
		if (i + 7 > input.Length)
		{
			return 0;
		}
		int size = (input[i + 5] << 8) | input[i + 6];
		int end = i + 7 + length;
		int o = 0;
		if (end > input.Length || size > output.Length)
		{
			return 0;
		}
		for (i += 7; i < end;)
		{
			int ctrl = input[i++];
			if (ctrl < 32)
			{
				if (i + ctrl + 1 > end || o + ctrl + 1 > size)
				{
					return 0;
				}
				Buffer.BlockCopy(input, i, output, o, ctrl + 1);
				i += ctrl + 1;
				o += ctrl + 1;
				continue;
			}
			int count = ctrl >> 5;
			if (count == 7)
			{
				count += i < end ? input[i++] : 0;
			}
			count += 2;
			if (i >= end)
			{
				return 0;
			}
			int reference = o - ((ctrl & 31) << 8) - input[i++] - 1;
			if (reference < 0 || o + count > size)
			{
				return 0;
			}
			while (count-- > 0)
			{
				output[o++] = output[reference++];
			}
		}
		if (o != size)
		{
			return 0;
		}
		offset = end;
		return size;
	}
}

public static class MicroJSON
{
	/// <summary>
	/// Object -> Hashtable, array -> ArrayList, number -> double, string, bool, null; null for text
	/// that is not JSON.
	/// </summary>
	public static object jsonDecode(char[] json)
	{
		try
		{
			using (JsonDocument document = JsonDocument.Parse(new string(json)))
			{
				return Convert(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object Convert(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					table[property.Name] = Convert(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(Convert(item));
				}
				return list;
			case JsonValueKind.Number:
				return element.GetDouble();
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
