// Stand-in for the BestHTTP plug-in: real HTTP through HttpClient, callbacks posted to the player loop's main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

	public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPRequest
	{
		static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		public TimeSpan Timeout = TimeSpan.FromSeconds(60);
		public byte[] RawData;
		public Uri Uri { get; }
		public HTTPRequestStates State { get; private set; }
		readonly HTTPMethods _methodType;
		readonly OnRequestFinishedDelegate _callback;

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			_methodType = methodType;
			_callback = callback;
		}

		public HTTPRequest Send()
		{
			// BestHTTP queues requests in its manager with per-host connection limits; here Send
			// starts the transfer at once on a pool thread, and the callback reaches the main
			// thread only when the host's PlayerLoop.Frame drains posted actions.
			State = HTTPRequestStates.Processing;
			Task.Run(Run);
			return this;
		}

		async Task Run()
		{
			HTTPRequestStates state;
			HTTPResponse response = null;
			using var timeout = new CancellationTokenSource(Timeout);
			try
			{
				using var message = new HttpRequestMessage(new HttpMethod(_methodType.ToString().ToUpperInvariant()), Uri);
				if (RawData != null)
					message.Content = new ByteArrayContent(RawData);
				using var answer = await Client.SendAsync(message, timeout.Token);
				var data = await answer.Content.ReadAsByteArrayAsync(timeout.Token);
				var headers = answer.Headers.Concat(answer.Content.Headers)
					.ToDictionary(h => h.Key.ToLowerInvariant(), h => h.Value.ToList());
				response = new HTTPResponse(data, headers);
				state = HTTPRequestStates.Finished;
			}
			catch (OperationCanceledException) when (timeout.IsCancellationRequested)
			{
				state = HTTPRequestStates.TimedOut;
			}
			catch (Exception)
			{
				state = HTTPRequestStates.Error;
			}
			PlayerLoop.Post(() =>
			{
				State = state;
				_callback?.Invoke(this, response);
			});
		}
	}

	public class HTTPResponse
	{
		public byte[] Data { get; }
		public Dictionary<string, List<string>> Headers { get; }
		string _text;

		public HTTPResponse(byte[] data, Dictionary<string, List<string>> headers)
		{
			Data = data;
			Headers = headers;
		}

		public string DataAsText => _text ??= Encoding.UTF8.GetString(Data);

		public Texture2D DataAsTexture2D
		{
			get
			{
				var texture = new Texture2D(0, 0);
				return texture.LoadImage(Data) ? texture : null;
			}
		}
	}
}
