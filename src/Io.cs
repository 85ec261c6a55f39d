/*
 * Static HTTP helpers built on BestHTTP. API sends a request with an optional JSON body and a
 * 10-second timeout, and unpacks a finished response into an IOResponse. That response carries the
 * status, code, message and data fields when present, together with the raw text, bytes, headers
 * and texture. Any texture from API is cached by URL, and TryGetTexture reads that cache.
 * RequestGetTexture decodes an image on its own path and never fills the cache.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;

public class IO
{
    /// <summary>
    /// Called for every API request that does not reach the Finished state, after that call's own
    /// error callback.
    /// </summary>
    public static Action<HTTPRequest> OnConnectionFailed;
    /// <summary>
    /// Keyed by the exact URL string. Entries are never removed, and a later response for the same
    /// URL replaces the earlier one.
    /// </summary>
    private static Dictionary<string, Texture2D> _cachedTextures = new Dictionary<string, Texture2D>();

    public static void API(string url, HTTPMethods methodType, JSONObject postData,
        Action<IOResponse> callback,
        Action errorCallback)
    {
        var request = new HTTPRequest(
            new Uri(url),
            methodType,
            (req, resp) =>
            {
                // Finished means a response arrived, whatever its HTTP status, so server error
                // pages still go to callback. Failures such as errors, timeouts and aborts go to
                // the else branch.
                if (req.State == HTTPRequestStates.Finished)
                {
                    var wr = new IOResponse();
                    if (!string.IsNullOrEmpty(resp.DataAsText))
                    {
                        var jsonResponse = new JSONObject(resp.DataAsText);
                        if (jsonResponse.keys != null && jsonResponse.keys.Contains("status"))
                        {
                            // success is true only when "status" is exactly "success"; if the key
                            // is missing it stays false.
                            wr.success = jsonResponse["status"].str == "success";
                        }

                        if (jsonResponse.keys != null && jsonResponse.keys.Contains("code"))
                        {
                            wr.errorCode = (int)jsonResponse["code"].n;
                        }

                        if (jsonResponse.keys != null && jsonResponse.keys.Contains("message"))
                        {
                            wr.message = jsonResponse["message"].str;
                        }

                        if (jsonResponse.keys != null && jsonResponse.keys.Contains("data"))
                        {
                            wr.data = jsonResponse["data"];
                        }
                    }

                    // These raw fields are filled even when the body is empty or not JSON, so
                    // callers can still read them.
                    wr.texture = resp.DataAsTexture2D;
                    wr.str = resp.DataAsText;
                    wr.headers = resp.Headers;
                    wr.bytes = resp.Data;

                    if (wr.texture != null)
                    {
                        _cachedTextures[url] = wr.texture;
                    }

                    if (callback != null)
                    {
                        callback(wr);
                    }
                }
                else
                {
                    if (errorCallback != null)
                    {
                        errorCallback();
                    }

                    if (OnConnectionFailed != null)
                        OnConnectionFailed(req);
                }
            }
        );

        if (postData != null)
        {
            // The JSON body is sent as UTF-8 text.
            request.RawData = System.Text.Encoding.UTF8.GetBytes(postData.ToString());
        }

        request.Timeout = TimeSpan.FromSeconds(10);
        request.Send();
    }

    public static void RequestGetTexture(string url, Action<Texture2D> callback)
    {
        var request = new HTTPRequest(
            new Uri(url),
            delegate(HTTPRequest req, HTTPResponse response)
            {
                // Size 0 is a placeholder; LoadImage resizes the texture to the image data. A
                // failed request has no response and hands on a null texture.
                Texture2D texture = null;
                if (response != null)
                {
                    texture = new Texture2D(0, 0, TextureFormat.ETC2_RGBA8, false);
                    texture.LoadImage(response.Data);
                    texture.Apply();
                }
                if (callback != null)
                {
                    callback(texture);
                }
            }
        );

        request.Send();
    }

    /// <summary>
    /// Returns true only for URLs that were fetched through API and produced a texture.
    /// </summary>
    public static bool TryGetTexture(string path, out Texture2D texture)
    {
        texture = null;
        if (_cachedTextures.ContainsKey(path))
        {
            texture = _cachedTextures[path];
            return true;
        }

        return false;
    }

    /// <summary>
    /// As a struct it is passed to callbacks by value. API never sets audio.
    /// </summary>
    public struct IOResponse
    {
        public bool success;
        public string message;
        public int errorCode;
        public Texture2D texture;
        public AudioClip audio;
        public string str;
        public JSONObject data;
        public byte[] bytes;
        public Dictionary<string, List<string>> headers;
    }
}
