// Stand-in for PlayFab.Json (PlayFabSimpleJson, JsonObject, JsonArray): parses with System.Text.Json; ToString() gives the JSON text.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace PlayFab.Json
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString() { return PlayFabSimpleJson.SerializeObject(this); }
    }

    public class JsonArray : List<object>
    {
        public override string ToString() { return PlayFabSimpleJson.SerializeObject(this); }
    }

    public static class PlayFabSimpleJson
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>
        /// Here jsonSerializerStrategy is ignored and the parsed node is only cast to T, so a data
        /// class such as a request model throws InvalidCastException, unlike PlayFab, which fills
        /// T's fields through the strategy.
        /// </summary>
        public static T DeserializeObject<T>(string json, object jsonSerializerStrategy = null)
        {
            using (var doc = JsonDocument.Parse(json)) return (T)Convert(doc.RootElement);
        }

        internal static string SerializeObject(object value) { return JsonSerializer.Serialize(value, Options); }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonObject();
                    foreach (var p in e.EnumerateObject()) o[p.Name] = Convert(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JsonArray();
                    foreach (var i in e.EnumerateArray()) a.Add(Convert(i));
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
