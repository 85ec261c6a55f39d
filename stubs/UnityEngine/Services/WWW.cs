// Stand-in for the Unity engine: WWW, which reads a file:// URL at once.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public byte[] bytes { get; } = new byte[0];
        public string error { get; }
        public bool isDone => true;
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        public override bool keepWaiting => !isDone;

        public WWW(string url)
        {
            try
            {
                // Like the engine's, it takes URLs only; a plain file path is refused.
                if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("unsupported URL: " + url);
                bytes = File.ReadAllBytes(new Uri(url).LocalPath);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
