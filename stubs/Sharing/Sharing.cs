// Stand-in for the native sharing plug-in (not the real one): the screenshot is a blank white PNG of the asked size; share and e-mail requests are logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

public class Sharing : MonoBehaviour {
	// The native side reports plain numbers; they are passed on unnamed.
	public enum SharingResult {
	}

	public static List<Camera> screenshotCameras;
	static Sharing instance;

	public static Sharing Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("Sharing");
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Sharing>();
			}
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The cameras get before and after one frame apart, but nothing is rendered from them.
	/// </summary>
	public static IEnumerator CaptureScreenshot(Action<Camera> before, Action<Camera> after, int width, int height) {
		string path = Path.Combine(Application.persistentDataPath, "screenshot.png");
		File.Delete(path);
		foreach (Camera camera in screenshotCameras) {
			before(camera);
		}
		yield return null;
		File.WriteAllBytes(path, BlankPng(width, height));
		Debug.Log("Sharing: screenshot " + width + "x" + height + " written to " + path);
		foreach (Camera camera in screenshotCameras) {
			after(camera);
		}
	}

	public static IEnumerator actionWithScreenshot(Action action, string path) {
		while (!File.Exists(path)) {
			yield return null;
		}
		action();
	}

	/// <summary>
	/// No share sheet opens and SharingActivityCallback is never called back, unlike the plug-in.
	/// </summary>
	public void ShareActivity(string message, string subject, string imagePath) {
		Debug.Log("Sharing.ShareActivity subject \"" + subject + "\", image " + imagePath + ", message:\n" + message);
	}

	public void ShareEmail(string body, string attachment, string subject, string to) {
		Debug.Log("Sharing.ShareEmail to " + to + ", subject \"" + subject + "\", attachment " + attachment + ", body:\n" + body);
	}

	public void SharingEmailCallback(SharingResult result) {
		Debug.Log("Sharing.SharingEmailCallback " + result);
	}

	public void SharingTwitterCallback(SharingResult result) {
		Debug.Log("Sharing.SharingTwitterCallback " + result);
	}

	public void SharingFacebookCallback(SharingResult result) {
		Debug.Log("Sharing.SharingFacebookCallback " + result);
	}

	public void SharingInstagramCallback(SharingResult result) {
		Debug.Log("Sharing.SharingInstagramCallback " + result);
	}

	public void SharingGalleryCallback(SharingResult result) {
		Debug.Log("Sharing.SharingGalleryCallback " + result);
	}

	public void SharingActivityCallback(SharingResult result) {
		Debug.Log("Sharing.SharingActivityCallback " + result);
	}

	public void OpenStoreCallback() {
		Debug.Log("Sharing.OpenStoreCallback");
	}

	// An 8-bit RGB PNG, all white: each row is filter byte 0 and then 0xFF for every sample.
	static byte[] BlankPng(int width, int height) {
		MemoryStream pixels = new MemoryStream();
		using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal)) {
			byte[] row = new byte[1 + width * 3];
			Array.Fill(row, (byte)0xFF, 1, width * 3);
			for (int y = 0; y < height; y++) {
				z.Write(row, 0, row.Length);
			}
		}
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
		byte[] header = new byte[13];
		WriteInt(header, 0, width);
		WriteInt(header, 4, height);
		header[8] = 8;
		header[9] = 2;
		WriteChunk(png, "IHDR", header);
		WriteChunk(png, "IDAT", pixels.ToArray());
		WriteChunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void WriteChunk(Stream s, string type, byte[] data) {
		byte[] chunk = new byte[12 + data.Length];
		WriteInt(chunk, 0, data.Length);
		Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
		Array.Copy(data, 0, chunk, 8, data.Length);
		WriteInt(chunk, 8 + data.Length, (int)Crc32(chunk, 4, 4 + data.Length));
		s.Write(chunk, 0, chunk.Length);
	}

	static void WriteInt(byte[] b, int at, int value) {
		b[at] = (byte)(value >> 24);
		b[at + 1] = (byte)(value >> 16);
		b[at + 2] = (byte)(value >> 8);
		b[at + 3] = (byte)value;
	}

	static uint Crc32(byte[] b, int start, int count) {
		uint crc = 0xFFFFFFFF;
		for (int i = start; i < start + count; i++) {
			crc ^= b[i];
			for (int k = 0; k < 8; k++) {
				crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
		}
		return ~crc;
	}
}
