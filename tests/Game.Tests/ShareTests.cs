/*
 * Captures standard error while tapping through the about and share screens. It checks that the
 * credits and the support mail carry the version and hash from versions.json, and that sharing a
 * solved quote writes a screenshot and shares the localized text with its link filled in.
 */
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class ShareTests
{
	[Fact]
	public void TheSupportMailNamesTheVersionFromVersionsJson()
	{
		World.Home();
		var file = JsonDocument.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "versions.json"))).RootElement;
		string version = file.GetProperty("version").GetString() + " " + file.GetProperty("gitHash").GetString();
		string log = Logged("tap InfoButton", "tap SupportButton");
		Assert.Contains(version, World.Scene.aboutScreen.creditsText.Text);
		Assert.Contains("Sharing.ShareEmail to support@quotesgame.example", log);
		Assert.Contains("Version : " + file.GetProperty("bundleId").GetString() + " " + version + "\n", log);
		World.Run("back");
		Assert.Equal(Interface.ViewState.MainMenu, Interface.state);
	}

	[Fact]
	public void SharingAfterASolveWritesTheScreenshotAndSharesTheQuote()
	{
		World.Home();
		int id = SolveTests.OpenLevel();
		var game = GameManager.Instance;
		game.gameState.MakeAllCorrectSubstitutes();
		game.CheckSolved();
		string screenshot = Path.Combine(World.Data, "screenshot.png");
		// The screenshot is deleted first so that its existence afterwards proves the share wrote
		// it.
		File.Delete(screenshot);

		string log = Logged("wait 1", "tap ShareButton");
		var quote = DataManager.Instance.GetQuote(id);
		Assert.Equal(quote.quote, World.Scene.sharingObject.Quote.Text);
		Assert.Equal(quote.origin + "\nProverbs", World.Scene.sharingObject.Origin.Text);
		Assert.True(File.Exists(screenshot));
		string text = Localization.Localize("SHARING_TEXT").Replace("%link%", "http://share.example/app");
		Assert.Contains("image " + screenshot + ", message:\n" + text, log);
		World.Home();
	}

	/// <summary>
	/// Console.Error points at a buffer only while the commands run and is restored in finally even
	/// if one throws, so the returned text holds just their output.
	/// </summary>
	static string Logged(params string[] commands)
	{
		var log = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(log);
		try {
			World.Run(commands);
		} finally {
			Console.SetError(stderr);
		}
		return log.ToString();
	}
}
