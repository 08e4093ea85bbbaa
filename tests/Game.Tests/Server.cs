/*
 * The constructor picks a free port, starts the listener and launches the answer loop in the
 * background. Serve adds or replaces a file under a lock, and the loop replies 404, 304 or the
 * body to each request until Dispose closes the listener.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

// Serves files on 127.0.0.1, each version stamped a minute after the one before, answering 304 to
// If-Modified-Since when the copy is not newer; Sent counts the bodies sent, Asked is the last path and query asked.
internal sealed class Server : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, KeyValuePair<DateTime, byte[]>> files = new Dictionary<string, KeyValuePair<DateTime, byte[]>>();
	/// <summary>
	/// Truncated to whole seconds because Last-Modified is sent in R format without fractions.
	/// Otherwise an echoed If-Modified-Since would parse as older than the stamp and the body would
	/// be sent again.
	/// </summary>
	DateTime stamp = new DateTime(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
	public readonly string Address;
	public int Sent;
	public string Asked;

	public Server()
	{
		// Port 0 lets the system pick a free port, and the probe is stopped so HttpListener can
		// bind it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(Address);
		listener.Start();
		Task.Run(Answer);
	}

	public void Serve(string path, byte[] body)
	{
		lock (files)
		{
			stamp = stamp.AddMinutes(1);
			files["/" + path] = new KeyValuePair<DateTime, byte[]>(stamp, body);
		}
	}

	async Task Answer()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			Asked = context.Request.Url.PathAndQuery;
			KeyValuePair<DateTime, byte[]> file;
			bool found;
			lock (files)
				found = files.TryGetValue(Uri.UnescapeDataString(context.Request.Url.AbsolutePath), out file);
			string since = context.Request.Headers["If-Modified-Since"];
			var response = context.Response;
			if (!found)
				response.StatusCode = 404;
			else if (since != null && DateTime.Parse(since).ToUniversalTime() >= file.Key)
				response.StatusCode = 304;
			else
			{
				Interlocked.Increment(ref Sent);
				response.Headers.Add("Last-Modified", file.Key.ToString("R"));
				response.ContentLength64 = file.Value.Length;
				response.OutputStream.Write(file.Value);
			}
			response.Close();
		}
	}

	public void Dispose()
	{
		listener.Close();
	}
}
