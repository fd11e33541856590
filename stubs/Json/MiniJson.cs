// Stand-in for MiniJSON (MiniJSON.Json, and the copy the Facebook SDK ships as Facebook.MiniJSON.Json), handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        // Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers double;
        // null or text that is not JSON gives null.
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            MemoryStream stream = new MemoryStream();
            JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                Write(writer, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        internal static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        /// <summary>
        /// A float is widened to double before writing, so 0.1f comes out as 0.10000000149011612,
        /// where MiniJSON writes 0.1. NaN or infinity makes Utf8JsonWriter throw, where MiniJSON
        /// writes the text.
        /// </summary>
        static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null) w.WriteNullValue();
            else if (value is string s) w.WriteStringValue(s);
            else if (value is bool b) w.WriteBooleanValue(b);
            else if (value is char c) w.WriteStringValue(c.ToString());
            else if (value is IDictionary dict)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in dict)
                {
                    w.WritePropertyName(entry.Key.ToString());
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
            }
            else if (value is IList list)
            {
                w.WriteStartArray();
                foreach (object item in list) Write(w, item);
                w.WriteEndArray();
            }
            else if (value is float || value is double || value is decimal)
                w.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int
                     || value is uint || value is long)
                w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            else if (value is ulong ul) w.WriteNumberValue(ul);
            else w.WriteStringValue(value.ToString());
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) { return global::MiniJSON.Json.Deserialize(json); }
        public static string Serialize(object obj) { return global::MiniJSON.Json.Serialize(obj); }
    }
}
