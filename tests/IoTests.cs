/*
 * Runs a loopback HttpListener that answers with either JSON or a generated PNG, and checks
 * IO.API, the texture cache and the connection-failure hook against it. Serve runs as a background
 * task for as long as the listener lives. Until pumps game frames so that IO callbacks are
 * delivered. The static _posted passes the last request body from the server to the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BestHTTP;
using UnityEngine;
using Xunit;

public class IoTests : GameTest
{
	/// <summary>
	/// Serve writes this before it responds, so a callback that reads it sees the body of the
	/// request it is answering.
	/// </summary>
	static string _posted;

	static string LocalUrl()
	{
		// Port 0 lets the OS choose a free port; the listener is stopped at once, so the URL names
		// a port that nothing listens on until a caller binds it.
		var socket = new TcpListener(IPAddress.Loopback, 0);
		socket.Start();
		int port = ((IPEndPoint)socket.LocalEndpoint).Port;
		socket.Stop();
		return "http://127.0.0.1:" + port + "/";
	}

	static void Until(Func<bool> done)
	{
		// Frames are pumped against a 5-second wall clock, and the final Assert.True fails with
		// "no callback" if the condition never held.
		for (var clock = Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < 5;)
			PlayerLoop.Frame(Program.FrameTime);
		Assert.True(done(), "no callback");
	}

	static byte[] BigEndian(int value)
	{
		// Reverses BitConverter's bytes, so on a little-endian machine 3 becomes 00 00 00 03, the
		// order PNG lengths and sizes use.
		return BitConverter.GetBytes(value).Reverse().ToArray();
	}

	static void Chunk(Stream png, string type, byte[] data)
	{
		byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		// Standard CRC-32 over the type and data: start from all ones, shift right once per bit
		// and xor 0xEDB88320 when the low bit was set (the negated bit is an all-ones or all-zero
		// mask), then invert the result when writing it.
		uint crc = ~0u;
		foreach (byte b in body)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++)
				crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
		}
		png.Write(BigEndian(data.Length));
		png.Write(body);
		png.Write(BigEndian((int)~crc));
	}

	static byte[] Png(int width, int height)
	{
		var pixels = new MemoryStream();
		// Each row is a zero filter byte plus four zero bytes per pixel, so 3 by 2 deflates
		// (3*4+1)*2 = 26 zero bytes; leaveOpen keeps pixels readable after the zlib stream flushes
		// on dispose.
		using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			zlib.Write(new byte[(width * 4 + 1) * height]);
		var png = new MemoryStream();
		png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
		// IHDR holds width, height, bit depth 8, colour type 6 (RGBA), and zero for the
		// compression, filter and interlace methods.
		Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
		Chunk(png, "IDAT", pixels.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static async Task Serve(HttpListener server, byte[] png)
	{
		byte[] json = Encoding.UTF8.GetBytes("{\"status\":\"success\",\"code\":7,\"message\":\"saved\",\"data\":{\"name\":\"ann\"}}");
		while (true)
		{
			HttpListenerContext context;
			// GetContextAsync throws once the listener is stopped or disposed, and that ends the
			// loop.
			try { context = await server.GetContextAsync(); }
			catch (Exception) { return; }
			_posted = new StreamReader(context.Request.InputStream).ReadToEnd();
			bool image = context.Request.Url.AbsolutePath == "/image.png";
			context.Response.ContentType = image ? "image/png" : "application/json";
			context.Response.OutputStream.Write(image ? png : json);
			context.Response.Close();
		}
	}

	[Fact]
	public void ApiFillsTheResponseCachesImagesAndReportsARefusedConnection()
	{
		string url = LocalUrl();
		byte[] png = Png(3, 2);
		using var server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		// The task is discarded; it ends when the using statement disposes the listener.
		_ = Serve(server, png);

		IO.IOResponse json = default, image = default;
		Texture2D fetched = null;
		int thread = -1, errors = 0;
		IO.API(url + "data", HTTPMethods.Get, null, r => { json = r; thread = Environment.CurrentManagedThreadId; }, () => errors++);
		IO.API(url + "image.png", HTTPMethods.Get, null, r => image = r, () => errors++);
		IO.RequestGetTexture(url + "image.png", t => fetched = t);
		Until(() => json.str != null && image.str != null && fetched != null);
		Assert.Equal(0, errors);
		// The success callback ran on the test's own thread while frames were being pumped, not on
		// a network thread.
		Assert.Equal(Environment.CurrentManagedThreadId, thread);
		Assert.True(json.success);
		Assert.Equal(7, json.errorCode);
		Assert.Equal("saved", json.message);
		Assert.Equal("ann", json.data["name"].str);
		Assert.Null(json.texture);
		Assert.False(IO.TryGetTexture(url + "data", out _));
		Assert.True(IO.TryGetTexture(url + "image.png", out Texture2D cached));
		Assert.Same(image.texture, cached);
		Assert.Equal(png, image.bytes);
		// The PNG response reports success as false but still carries its raw bytes and the cached
		// texture.
		Assert.False(image.success);
		Assert.Equal((3, 2), (cached.width, cached.height));
		Assert.Equal((3, 2), (fetched.width, fetched.height));

		string posted = null;
		IO.API(url + "data", HTTPMethods.Post, new JSONObject("{\"name\":\"ann\"}"), r => posted = _posted, () => errors++);
		Until(() => posted != null);
		Assert.Equal("{\"name\":\"ann\"}", posted);

		// A fresh free port with no listener behind it, so the connection is refused.
		string closed = LocalUrl() + "data";
		HTTPRequest failed = null;
		bool answered = false, textured = false;
		// This is a static hook; the finally block clears it so it does not carry over into other
		// tests.
		IO.OnConnectionFailed = r => failed = r;
		try
		{
			IO.API(closed, HTTPMethods.Get, null, r => answered = true, () => errors++);
			IO.RequestGetTexture(closed, t => textured = t == null);
			// Waits for both the API error callback and a texture callback that received null.
			Until(() => errors > 0 && textured);
		}
		finally
		{
			IO.OnConnectionFailed = null;
		}
		Assert.False(answered);
		Assert.Equal(1, errors);
		Assert.Equal(new Uri(closed), failed.Uri);
		Assert.Equal(HTTPRequestStates.Error, failed.State);
	}
}
