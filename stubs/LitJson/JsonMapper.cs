// Stand-in for LitJson's JsonMapper: ToObject(string) parses JSON text into JsonData, through System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace LitJson
{
    public class JsonMapper
    {
        /// <summary>
        /// Only comments are relaxed, so single-quoted strings are rejected here, which LitJson's
        /// reader accepts by default.
        /// </summary>
        private static readonly JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip };

        public static JsonData ToObject(string json)
        {
            // Malformed text raises System.Text.Json's exception here, not LitJson's own
            // JsonException.
            using (JsonDocument doc = JsonDocument.Parse(json, options))
            {
                JsonValueKind kind = doc.RootElement.ValueKind;
                // LitJson of that time only takes an object or an array as the whole text
                if (kind != JsonValueKind.Object && kind != JsonValueKind.Array)
                    throw new JsonException("Input doesn't evaluate to proper JSON text");
                return Read(doc.RootElement);
            }
        }

        private static JsonData Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonData obj = new JsonData();
                    obj.SetJsonType(JsonType.Object);
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj[p.Name] = Read(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    JsonData arr = new JsonData();
                    arr.SetJsonType(JsonType.Array);
                    foreach (JsonElement item in e.EnumerateArray())
                        arr.Add(Read(item));
                    return arr;
                case JsonValueKind.String:
                    return new JsonData(e.GetString());
                case JsonValueKind.Number:
                    // as LitJson: a '.' or exponent makes a double, else int, else long
                    string text = e.GetRawText();
                    if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
                    {
                        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                            return new JsonData(i);
                        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l))
                            return new JsonData(l);
                    }
                    return new JsonData(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
                case JsonValueKind.True:
                    return new JsonData(true);
                case JsonValueKind.False:
                    return new JsonData(false);
                default:
                    return null;   // JSON null: a null reference, as LitJson
            }
        }
    }
}
