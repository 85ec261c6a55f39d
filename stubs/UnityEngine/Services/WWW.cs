// Stand-in for the Unity engine: WWW, which reads a local path or file:// URL at once.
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
                string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
