// Stand-in for FullSerializer's fsJsonParser and fsJsonPrinter (the library's core is not in the
// project): JSON text to fsData and back, through System.Text.Json. Numbers without a fraction
// read as long, others as double; a NaN or infinite double is written as a string.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace FullSerializer {
    public static class fsJsonParser {
        /// <summary>
        /// Malformed text throws a JsonException here; FullSerializer's parser instead returns a
        /// failed fsResult and hands the fsData back through an out parameter.
        /// </summary>
        public static fsData Parse(string input) {
            using (JsonDocument doc = JsonDocument.Parse(input, new JsonDocumentOptions { MaxDepth = 10000 }))
                return From(doc.RootElement);
        }

        static fsData From(JsonElement e) {
            switch (e.ValueKind) {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, fsData>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = From(p.Value);
                    return new fsData(dict);
                case JsonValueKind.Array:
                    var list = new List<fsData>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(From(item));
                    return new fsData(list);
                case JsonValueKind.String: return new fsData(e.GetString());
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? new fsData(l) : new fsData(e.GetDouble());
                case JsonValueKind.True: return new fsData(true);
                case JsonValueKind.False: return new fsData(false);
                default: return new fsData();
            }
        }
    }

    public static class fsJsonPrinter {
        public static string CompressedJson(fsData data) {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { MaxDepth = 10000 }))
                Write(writer, data);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static void Write(Utf8JsonWriter w, fsData data) {
            switch (data.RawValue) {
                case null: w.WriteNullValue(); break;
                case bool b: w.WriteBooleanValue(b); break;
                case long l: w.WriteNumberValue(l); break;
                case double d:
                    if (double.IsFinite(d)) w.WriteNumberValue(d);
                    else w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                    break;
                case string s: w.WriteStringValue(s); break;
                case List<fsData> list:
                    w.WriteStartArray();
                    foreach (fsData item in list) Write(w, item);
                    w.WriteEndArray();
                    break;
                case Dictionary<string, fsData> dict:
                    w.WriteStartObject();
                    foreach (var pair in dict) {
                        w.WritePropertyName(pair.Key);
                        Write(w, pair.Value);
                    }
                    w.WriteEndObject();
                    break;
            }
        }
    }
}
