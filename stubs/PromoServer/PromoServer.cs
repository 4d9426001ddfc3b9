// Stand-in for the studio's promotion server and image host: a loopback web server (HttpListener) at
// GAME_PROMO_URL. POST /promotionconfig answers the config of www/promotionconfig.json (its items only when
// the asker's version differs); GET serves the files under www/.
using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

public class PromoServer
{
    public static string Url => Environment.GetEnvironmentVariable("GAME_PROMO_URL") is string u && u.Length > 0 ? u.TrimEnd('/') : "http://127.0.0.1:8765";
    readonly HttpListener listener = new HttpListener();
    public readonly string Address;
    readonly string root;

    static string Here([CallerFilePath] string src = "") => Path.GetDirectoryName(src);

    public PromoServer()
    {
        Address = Url;
        root = Path.Combine(Here(), "www");
        listener.Prefixes.Add(Address + "/");
        listener.Start();
        Task.Run(Serve);
    }

    public void Stop() => listener.Close();

    async Task Serve()
    {
        while (true)
        {
            HttpListenerContext c;
            try { c = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            Answer(c);
        }
    }

    void Answer(HttpListenerContext c)
    {
        string path = c.Request.Url.AbsolutePath, file = Path.Combine(root, path.TrimStart('/')), note = "";
        byte[] body = null;
        if (c.Request.HttpMethod == "POST" && path == "/promotionconfig")
        {
            using var reader = new StreamReader(c.Request.InputStream);
            JsonElement ask = JsonDocument.Parse(reader.ReadToEnd()).RootElement;
            int asked = ask.GetProperty("version").GetInt32();
            var config = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "promotionconfig.json")).Replace("{GAME_PROMO_URL}", Address)).RootElement;
            int version = config.GetProperty("version").GetInt32();
            string text = asked == version ? $"{{\"version\":{version},\"itemlist\":[]}}" : config.GetRawText();
            note = $" (config {ask.GetProperty("configname")}, version {asked}, current {version})";
            body = Encoding.UTF8.GetBytes(text);
        }
        else if (c.Request.HttpMethod == "GET" && File.Exists(file)) body = File.ReadAllBytes(file);
        c.Response.StatusCode = body == null ? 404 : 200;
        string line = $"[PromoServer] {c.Request.HttpMethod} {path} {c.Response.StatusCode}{note}";
        EngineLoop.Post(() => EngineLoop.Log(line));
        body ??= Encoding.UTF8.GetBytes("not found");
        c.Response.ContentLength64 = body.Length;
        c.Response.OutputStream.Write(body, 0, body.Length);
        c.Response.Close();
    }
}
