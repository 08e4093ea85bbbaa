// Alerts published for an app. The server answers GET "<url>?app=<appId>" with a JSON list:
// [{"id":"a1","trigger":"launch","title":"..","text":"..","ok":"OK","cancel":null,"url":"http://...","times":1}]
// id: key of the shown count; trigger: a screen name, "launch" or "done"; cancel: null for an OK-only
// alert; url (optional): opened when OK is pressed; times (optional, default 1): how often to show it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Evrerel.Service
{
	public class ServerNotificationCenter
	{
		public delegate void ShowAlertDelegate(string title, string text, string okTitle, string cancelTitle, Action<Evrerel.Interface.Button> who);

		static readonly HttpClient client = new HttpClient();

		readonly object sync = new object();
		readonly string alertsPath;
		readonly string shownPath;
		List<object> alerts = new List<object>();
		Dictionary<string, int> shown = new Dictionary<string, int>();

		/// <summary>
		/// Loads the last fetched alerts and the shown counts from persistentDataPath, then fetches
		/// the current alerts in the background; a failed fetch keeps the saved ones.
		/// </summary>
		public ServerNotificationCenter(string appId, string url)
		{
			alertsPath = Path.Combine(Application.persistentDataPath, "notifications.json");
			shownPath = Path.Combine(Application.persistentDataPath, "notifications_shown.txt");
			if (File.Exists(alertsPath))
				alerts = MiniJSON.Json.Deserialize(File.ReadAllText(alertsPath)) as List<object> ?? alerts;
			if (File.Exists(shownPath))
			{
				foreach (string line in File.ReadAllLines(shownPath))
				{
					int tab = line.LastIndexOf('\t');
					if (tab > 0)
						shown[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
				}
			}
			Task.Run(() => Fetch(url + "?app=" + Uri.EscapeDataString(appId)));
		}

		async Task Fetch(string address)
		{
			try
			{
				string json = await client.GetStringAsync(address);
				var list = MiniJSON.Json.Deserialize(json) as List<object>;
				if (list == null)
				{
					Debug.Log("Notifications from " + address + " are not a JSON list");
					return;
				}
				lock (sync)
				{
					alerts = list;
					File.WriteAllText(alertsPath, json);
				}
			}
			catch (Exception e)
			{
				Debug.Log("Notifications fetch from " + address + " failed: " + e.Message);
			}
		}

		/// <summary>
		/// Hands the first alert for this trigger that has shown fewer than its times to callback,
		/// and counts it as shown. No such alert, no call.
		/// </summary>
		public void TryShowAlert(string trigger, ShowAlertDelegate callback)
		{
			Dictionary<string, object> alert = null;
			string id = null;
			lock (sync)
			{
				foreach (object item in alerts)
				{
					var a = item as Dictionary<string, object>;
					if (a == null || Text(a, "trigger") != trigger)
						continue;
					string key = Text(a, "id");
					int count;
					shown.TryGetValue(key ?? "", out count);
					if (count < (a.ContainsKey("times") ? Convert.ToInt32(a["times"]) : 1))
					{
						alert = a;
						id = key ?? "";
						shown[id] = count + 1;
						break;
					}
				}
				if (alert == null)
					return;
				var lines = new List<string>();
				foreach (var pair in shown)
					lines.Add(pair.Key + "\t" + pair.Value);
				File.WriteAllLines(shownPath, lines);
			}
			string url = Text(alert, "url");
			callback(Text(alert, "title"), Text(alert, "text"), Text(alert, "ok"), Text(alert, "cancel"), delegate(Evrerel.Interface.Button who)
			{
				// Alert's OK button is the object named "ButtonOk"; cancel or a tap outside (null) do nothing.
				if (who != null && who.name == "ButtonOk" && !string.IsNullOrEmpty(url))
					Application.OpenURL(url);
			});
		}

		static string Text(Dictionary<string, object> alert, string key)
		{
			object value;
			return alert.TryGetValue(key, out value) && value != null ? value.ToString() : null;
		}
	}
}
