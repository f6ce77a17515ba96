using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app as a new process would: the engine cleared, the settings unset and the game's
/// statics back to their first values, on the data folder given (a new one for a fresh install).
/// </summary>
internal static class Launch
{
	private static Dictionary<FieldInfo, object> msFirstValues;

	public static string Fresh()
	{
		return Again(Path.Combine(Path.GetTempPath(), "motorway-tests", Guid.NewGuid().ToString("N")));
	}

	public static string Again(string folder)
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		Environment.SetEnvironmentVariable("BUNDLE_VERSION", null);
		Environment.SetEnvironmentVariable("LAUNCHED_URL", null);
		Engine.Reset();
		if (msFirstValues == null)
		{
			Type[] types = typeof(GameSession).Assembly.GetTypes().Where(type => !type.ContainsGenericParameters).ToArray();
			Array.ForEach(types, type => RuntimeHelpers.RunClassConstructor(type.TypeHandle));
			msFirstValues = types.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(field => !field.IsInitOnly && !field.IsLiteral).ToDictionary(field => field, field => field.GetValue(null));
		}
		foreach (KeyValuePair<FieldInfo, object> first in msFirstValues)
		{
			first.Key.SetValue(null, first.Value);
		}
		return folder;
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.RunFrame();
		}
	}

	public static StringWriter Log()
	{
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		return log;
	}
}
