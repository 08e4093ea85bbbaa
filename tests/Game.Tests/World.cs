using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The game keeps its state in singletons, so every test shares one persistent folder, set before any of them starts.
static class World
{
	public static readonly string Data = Path.Combine(Path.GetTempPath(), "wtq-tests-" + Guid.NewGuid().ToString("N"));

	static Interface scene;

	/// <summary>The alerts server on this machine that the scene's notification center asks.</summary>
	public static readonly Server Alerts = new Server();

	/// <summary>
	/// The running program, built once by the start's own code (the game's screens are registered in statics, so a
	/// process holds one scene).
	/// </summary>
	public static Interface Scene
	{
		get
		{
			if (scene == null)
				scene = global::Scene.Build();
			return scene;
		}
	}

	/// <summary>
	/// Runs the start's commands on the running program and returns what they printed.
	/// </summary>
	public static string Run(params string[] commands)
	{
		var output = new StringWriter();
		_ = Scene;
		foreach (string command in commands)
			Commands.Run(command, output);
		return output.ToString();
	}

	/// <summary>
	/// Back to the main menu with no message or dialog up, as a player would leave the program between two tests.
	/// </summary>
	public static void Home()
	{
		_ = Scene;
		Interface.DeactivateMessages();
		scene.dialog.SetActive(false);
		Interface.PopToRootScreen();
		Commands.Frames(1);
	}

	[ModuleInitializer]
	internal static void Init()
	{
		Application.SetPersistentDataPath(Data);
		// Downloads go to a closed port on this machine unless a test serves them.
		WTQUtils.serverAddress = "http://127.0.0.1:9/";
		// The scene's alerts come from a server on this machine.
		Alerts.Serve("app-notifications", System.Text.Encoding.UTF8.GetBytes("[]"));
		Interface.notificationsAddress = Alerts.Address + "app-notifications";
	}
}
