using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace BRILATIA.State.MiniJSON
{
    /// <summary>
    /// JSON text to and from plain values, on System.Text.Json: an object is a Dictionary&lt;string, object&gt;,
    /// an array a List&lt;object&gt;, a whole number a long, a fraction a double; bool, string and null as themselves.
    /// </summary>
    public static class Json
    {
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, _options);
        }

        /// <summary>
        /// Returns null for text that is not JSON.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json)) {
                return null;
            }
            try {
                using (JsonDocument document = JsonDocument.Parse(json)) {
                    return _Plain(document.RootElement);
                }
            } catch (JsonException) {
                return null;
            }
        }

        private static object _Plain(JsonElement element)
        {
            switch (element.ValueKind) {
            case JsonValueKind.Object:
                Dictionary<string, object> map = new Dictionary<string, object>();
                foreach (JsonProperty property in element.EnumerateObject()) {
                    map[property.Name] = _Plain(property.Value);
                }
                return map;
            case JsonValueKind.Array:
                List<object> list = new List<object>();
                foreach (JsonElement item in element.EnumerateArray()) {
                    list.Add(_Plain(item));
                }
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                long whole;
                return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
            }
        }
    }
}
