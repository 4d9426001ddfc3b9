// Stand-in for the engine's WWW, UnityWebRequest with its download handlers, and JsonUtility.ToJson: http via HttpClient on a worker, file:/// from disk, done on a later frame.
// While a fetch is pending a frame lasts up to 1/50 s of real time, so game time does not outrun the answer; textures take the file's name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public enum AudioType { WAV = 20 }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var fields = new Dictionary<string, object>();
            foreach (var f in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) fields[f.Name] = f.GetValue(obj);
            // Only public instance fields of the top object are read, and nested values follow
            // System.Text.Json's rules, while Unity's JsonUtility also writes private
            // [SerializeField] fields and applies its own rules to nested objects.
            return JsonSerializer.Serialize(fields, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }

    public class WWW : CustomYieldInstruction
    {
        readonly Fetch fetch;
        public WWW(string url) { fetch = new Fetch(url, "GET", null, null, null); }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { fetch = new Fetch(url, "POST", postData, headers, null); }
        public override bool keepWaiting => !isDone;
        public bool isDone => fetch.done;
        public string error => fetch.error;
        public byte[] bytes => fetch.data ?? new byte[0];
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8) { name = fetch.Name };
                if (!t.LoadImage(bytes)) { t.width = 8; t.height = 8; }
                return t;
            }
        }
        /// <summary>
        /// No audio is decoded: the clip is a new empty AudioClip, while Unity builds it from the
        /// downloaded data.
        /// </summary>
        public AudioClip GetAudioClip() { return new AudioClip(); }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    internal class Fetch
    {
        static readonly HttpClient Http = new HttpClient();
        public byte[] data;
        public string error;
        public bool networkError, done;
        public readonly string Name;

        public Fetch(string url, string method, byte[] body, Dictionary<string, string> headers, Action<Fetch> onDone)
        {
            Name = Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(url.Split('?')[0]));
            var work = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    {
                        var path = Uri.UnescapeDataString(url.Substring(7)).TrimStart('/');
                        data = File.ReadAllBytes(OperatingSystem.IsWindows() ? path : "/" + path);
                        return;
                    }
                    var req = new HttpRequestMessage(new HttpMethod(method), url);
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                        foreach (var h in headers)
                            if (req.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                            else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var resp = await Http.SendAsync(req))
                    {
                        data = await resp.Content.ReadAsByteArrayAsync();
                        if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e) { error = e.Message; networkError = true; }
            });
            EngineLoop.AddUpdater(() =>
            {
                if (!work.Wait(TimeSpan.FromSeconds(EngineLoop.FrameStep))) return true;
                done = true;
                onDone?.Invoke(this);
                return false;
            });
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        internal string name;
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;
        /// <summary>
        /// The readable flag is ignored, while Unity uses it to decide whether the texture's pixels
        /// stay readable from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture
        {
            get
            {
                if (tex == null && data != null) { var t = new Texture2D(8, 8) { name = name }; if (t.LoadImage(data)) tex = t; }
                return tex;
            }
        }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string url;
        /// <summary>
        /// The audio type is ignored, and audioClip only names an empty clip after the URL's file,
        /// with no audio decoded from data, unlike Unity.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType) { this.url = url; }
        public AudioClip audioClip => data == null ? null : new AudioClip { name = Path.GetFileNameWithoutExtension(url) };
    }

    public class UnityWebRequestAsyncOperation : CustomYieldInstruction
    {
        internal Fetch fetch;
        public override bool keepWaiting => !fetch.done;
    }

    public class UnityWebRequest
    {
        readonly string url;
        Fetch fetch;
        public DownloadHandler downloadHandler { get; set; }
        public UnityWebRequest(string url) { this.url = url; }
        public bool isNetworkError => fetch != null && fetch.done && fetch.networkError;
        public bool isHttpError => fetch != null && fetch.done && !fetch.networkError && fetch.error != null;
        public void Dispose() { }

        public UnityWebRequestAsyncOperation Send()
        {
            if (fetch != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            fetch = new Fetch(url, "GET", null, null, f => { if (downloadHandler != null) { downloadHandler.data = f.data; downloadHandler.name = f.Name; } });
            return new UnityWebRequestAsyncOperation { fetch = fetch };
        }
    }
}
