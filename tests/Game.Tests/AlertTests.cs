/*
 * Checks that an alert served from the local server shows only on the screen its trigger names,
 * opens its URL on OK, and shows once. Through reflection the scene's notification center is
 * swapped for a fresh one that fetches the newly served list; the test waits for that list to
 * reach the cache file, then restores the launched center in finally.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Evrerel.Service;
using Xunit;

public class AlertTests
{
	[Fact]
	public void AlertsServedFrom127ShowForTheirTriggerAndNotForAnother()
	{
		World.Home();
		// The scene's center asked the address the start set, once, at the start.
		for (int i = 0; i < 100 && World.Alerts.Asked == null; i++)
			Thread.Sleep(50);
		Assert.Equal("/app-notifications?app=WTQ-google", World.Alerts.Asked);
		// It fetched an empty list then; one built the same way fetches this list and stands in for it.
		World.Alerts.Serve("app-notifications", Encoding.UTF8.GetBytes("[{\"id\":\"alert-test\",\"trigger\":\"AboutScreen\",\"title\":\"News\",\"text\":\"A new pack\","
			+ "\"ok\":\"Open\",\"cancel\":\"Later\",\"url\":\"http://127.0.0.1:9/news\"}]"));
		var field = typeof(Interface).GetField("notificationCenter", BindingFlags.NonPublic | BindingFlags.Instance);
		object launched = field.GetValue(World.Scene);
		string cache = Path.Combine(World.Data, "notifications.json");
		field.SetValue(World.Scene, new ServerNotificationCenter("WTQ-google", Interface.notificationsAddress));
		var log = new StringWriter();
		TextWriter stderr = Console.Error;
		try {
			// The cache file holding "alert-test" marks that the fresh center has fetched the new
			// list.
			for (int i = 0; i < 100 && !(File.Exists(cache) && File.ReadAllText(cache).Contains("alert-test")); i++)
				Thread.Sleep(50);
			var ok = World.Scene.AlertOk;
			var okCancel = World.Scene.AlertOkCancel;
			// CoinPanel is not the alert's trigger, so no dialog opens.
			World.Run("tap CoinPanel", "back");
			Assert.False(ok.gameObject.activeSelf || okCancel.gameObject.activeSelf);

			World.Run("tap InfoButton");
			Assert.False(ok.gameObject.activeSelf);
			Assert.True(okCancel.gameObject.activeSelf);
			Assert.Equal(new[] { "News", "A new pack", "Open", "Later" }, new[] { okCancel.Title, okCancel.Text, okCancel.OkTitle, okCancel.CancelTitle });
			// Application.OpenURL only logs its URL, so the error stream is caught to see it.
			Console.SetError(log);
			World.Run("tap ButtonOk");
			Assert.Contains("OpenURL: http://127.0.0.1:9/news", log.ToString());
			Assert.False(okCancel.gameObject.activeSelf);
			// Shown once: not again on the next visit.
			World.Run("back", "tap InfoButton");
			Assert.False(okCancel.gameObject.activeSelf);
		} finally {
			Console.SetError(stderr);
			field.SetValue(World.Scene, launched);
			World.Home();
		}
	}
}
