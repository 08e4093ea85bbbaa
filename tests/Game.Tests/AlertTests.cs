using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Evrerel.Service;
using Xunit;

public class AlertTests
{
	[Fact]
	public void AlertsServedFrom127ShowForTheirTriggerAndNotForAnother()
	{
		World.Home();
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		var server = new HttpListener();
		server.Prefixes.Add(address);
		server.Start();
		string query = null;
		Task.Run(async () => {
			var context = await server.GetContextAsync();
			query = context.Request.Url.Query;
			byte[] body = Encoding.UTF8.GetBytes("[{\"id\":\"alert-test\",\"trigger\":\"AboutScreen\",\"title\":\"News\",\"text\":\"A new pack\","
				+ "\"ok\":\"Open\",\"cancel\":\"Later\",\"url\":\"http://127.0.0.1:9/news\"}]");
			context.Response.OutputStream.Write(body);
			context.Response.Close();
		});
		// The scene's center asks a fixed address; one built the same way asks this server and stands in for it.
		var field = typeof(Interface).GetField("notificationCenter", BindingFlags.NonPublic | BindingFlags.Instance);
		object launched = field.GetValue(World.Scene);
		string cache = Path.Combine(World.Data, "notifications.json");
		File.Delete(cache);
		field.SetValue(World.Scene, new ServerNotificationCenter("WTQ-google", address + "app-notifications"));
		var log = new StringWriter();
		TextWriter stderr = Console.Error;
		try {
			for (int i = 0; i < 100 && !File.Exists(cache); i++)
				Thread.Sleep(50);
			Assert.Equal("?app=WTQ-google", query);
			var ok = World.Scene.AlertOk;
			var okCancel = World.Scene.AlertOkCancel;
			World.Run("tap CoinPanel", "back");
			Assert.False(ok.gameObject.activeSelf || okCancel.gameObject.activeSelf);

			World.Run("tap InfoButton");
			Assert.False(ok.gameObject.activeSelf);
			Assert.True(okCancel.gameObject.activeSelf);
			Assert.Equal(new[] { "News", "A new pack", "Open", "Later" }, new[] { okCancel.Title, okCancel.Text, okCancel.OkTitle, okCancel.CancelTitle });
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
			server.Close();
			World.Home();
		}
	}
}
