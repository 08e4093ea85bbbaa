using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The game keeps its state in singletons, so every test shares one persistent folder, set before any of them starts.
static class World
{
	public static readonly string Data = Path.Combine(Path.GetTempPath(), "wtq-tests-" + Guid.NewGuid().ToString("N"));

	[ModuleInitializer]
	internal static void Init()
	{
		Application.SetPersistentDataPath(Data);
	}
}
