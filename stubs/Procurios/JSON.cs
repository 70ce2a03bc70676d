// Stand-in for the Procurios public-domain JSON class (plain, written for this project from its callers).
// Objects decode to Hashtable, arrays to ArrayList, numbers to double.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Procurios.Public
{
	public class JSON
	{
		public static object JsonDecode(string json)
		{
			if (json == null) return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF'))) return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
			catch (FormatException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string JsonEncode(object json)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, json);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			if (value == null) { sb.Append("null"); return; }
			if (value is string || value is char) { WriteString(sb, value.ToString()); return; }
			if (value is bool) { sb.Append((bool) value ? "true" : "false"); return; }
			if (value is IDictionary) {
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary) value) {
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, entry.Key.ToString());
					sb.Append(':');
					Write(sb, entry.Value);
				}
				sb.Append('}');
				return;
			}
			if (value is IEnumerable) {
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable) value) {
					if (!first) sb.Append(',');
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
				return;
			}
			switch (value) {
				case float f: WriteReal(sb, f, f.ToString("R", CultureInfo.InvariantCulture)); return;
				case double d: WriteReal(sb, d, d.ToString("R", CultureInfo.InvariantCulture)); return;
				case decimal m: sb.Append(m.ToString(CultureInfo.InvariantCulture)); return;
				case sbyte or byte or short or ushort or int or uint or long or ulong:
					sb.Append(((IFormattable) value).ToString(null, CultureInfo.InvariantCulture)); return;
			}
			// Any other value is written as its invariant text in quotes, while Procurios's
			// JsonEncode returns null for a value it cannot encode.
			WriteString(sb, System.Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		// NaN and infinities have no JSON form.
		static void WriteReal(StringBuilder sb, double d, string text)
		{
			sb.Append(double.IsNaN(d) || double.IsInfinity(d) ? "null" : text);
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s) {
				switch (c) {
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int) c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
