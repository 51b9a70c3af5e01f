// Stand-in for the Unity engine: UnityEngine.WWW, a download that a coroutine waits for: real
// HTTP through HttpClient, or a file read from disk for a file:// or plain path.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = url.StartsWith("http://") || url.StartsWith("https://")
                ? client.GetByteArrayAsync(url)
                : Task.Run(() => File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url));
        }

        public bool isDone
        {
            get { return download.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public byte[] bytes
        {
            get { return download.Status == TaskStatus.RanToCompletion ? download.Result : new byte[0]; }
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
