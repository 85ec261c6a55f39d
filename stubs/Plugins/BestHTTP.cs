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

		public Uri Uri { get; }
		public HTTPMethods MethodType { get; }
		public TimeSpan Timeout = TimeSpan.FromSeconds(60);
		public HTTPRequestStates State { get; private set; }
		public HTTPResponse Response { get; private set; }
		public Exception Exception { get; private set; }
		readonly OnRequestFinishedDelegate _callback;

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			MethodType = methodType;
			_callback = callback;
		}

		public HTTPRequest Send()
		{
			State = HTTPRequestStates.Processing;
			Task.Run(Run);
			return this;
		}

		async Task Run()
		{
			HTTPRequestStates state;
			using var timeout = new CancellationTokenSource(Timeout);
			try
			{
				using var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
				using var answer = await Client.SendAsync(message, timeout.Token);
				var data = await answer.Content.ReadAsByteArrayAsync(timeout.Token);
				var headers = answer.Headers.Concat(answer.Content.Headers)
					.ToDictionary(h => h.Key.ToLowerInvariant(), h => h.Value.ToList());
				Response = new HTTPResponse((int)answer.StatusCode, data, headers);
				state = HTTPRequestStates.Finished;
			}
			catch (OperationCanceledException) when (timeout.IsCancellationRequested)
			{
				state = HTTPRequestStates.TimedOut;
			}
			catch (Exception e)
			{
				Exception = e;
				state = HTTPRequestStates.Error;
			}
			PlayerLoop.Post(() =>
			{
				State = state;
				_callback?.Invoke(this, Response);
			});
		}
	}

	public class HTTPResponse
	{
		public int StatusCode { get; }
		public byte[] Data { get; }
		public Dictionary<string, List<string>> Headers { get; }
		string _text;

		public HTTPResponse(int statusCode, byte[] data, Dictionary<string, List<string>> headers)
		{
			StatusCode = statusCode;
			Data = data;
			Headers = headers;
		}

		public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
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
