using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Evrerel.Network
{
	/// <summary>
	/// Downloads one URL into a file over HTTP. The body goes to path + ".part" and is moved over the
	/// path only when complete (Content-Length, when sent, matches the bytes read), so a broken
	/// download never replaces a good file. The callback is queued on Dispatcher, so it runs on the
	/// main thread in a later frame: every caller runs EnsureDispatcher first, and the callers'
	/// callbacks reach the engine (quotes reload -> multiplayer screen). The last argument of
	/// LoadWithDate and LoadWithCheck is taken and not used.
	/// </summary>
	public static class DownloadFile
	{
		public enum DownloadStatus
		{
			Success,
			// LoadWithDate only: the server copy is not newer than the file at the path (HTTP 304).
			NotModified,
			// Network error, a non-success HTTP status, an incomplete body or a file error.
			Failed
		}

		public delegate void CompleteDelegate(DownloadStatus status);

		static readonly HttpClient client = new HttpClient();

		/// <summary>
		/// Sends If-Modified-Since with the file's last-write time, and on 200 stamps the file with
		/// the server's Last-Modified, so the next call fetches only a newer copy.
		/// </summary>
		public static void LoadWithDate(Uri uri, string path, CompleteDelegate complete, bool option)
		{
			Load(uri, path, true, complete);
		}

		public static void LoadWithCheck(Uri uri, string path, CompleteDelegate complete, bool option)
		{
			Load(uri, path, false, complete);
		}

		static void Load(Uri uri, string path, bool withDate, CompleteDelegate complete)
		{
			Task.Run(async () =>
			{
				DownloadStatus status = await Fetch(uri, path, withDate);
				if (complete != null)
					Dispatcher.Add(() => complete(status));
			});
		}

		static async Task<DownloadStatus> Fetch(Uri uri, string path, bool withDate)
		{
			string part = path + ".part";
			try
			{
				var request = new HttpRequestMessage(HttpMethod.Get, uri);
				if (withDate && File.Exists(path))
					request.Headers.IfModifiedSince = File.GetLastWriteTimeUtc(path);

				using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
				{
					if (response.StatusCode == HttpStatusCode.NotModified)
						return DownloadStatus.NotModified;
					if (!response.IsSuccessStatusCode)
					{
						Debug.Log("Download of " + uri + " answered " + (int)response.StatusCode);
						return DownloadStatus.Failed;
					}

					long read;
					using (Stream input = await response.Content.ReadAsStreamAsync())
					using (FileStream output = File.Create(part))
					{
						await input.CopyToAsync(output);
						read = output.Length;
					}
					long? expected = response.Content.Headers.ContentLength;
					if (expected.HasValue && expected.Value != read)
					{
						Debug.Log("Download of " + uri + " incomplete: " + read + " of " + expected.Value + " bytes");
						File.Delete(part);
						return DownloadStatus.Failed;
					}

					File.Move(part, path, true);
					DateTimeOffset? lastModified = response.Content.Headers.LastModified;
					if (withDate && lastModified.HasValue)
						File.SetLastWriteTimeUtc(path, lastModified.Value.UtcDateTime);
					return DownloadStatus.Success;
				}
			}
			catch (Exception e)
			{
				Debug.Log("Download of " + uri + " failed: " + e.Message);
				if (File.Exists(part))
					File.Delete(part);
				return DownloadStatus.Failed;
			}
		}
	}
}
