// Stand-in for the JSON helper the game calls as JSON.Decode/Encode, written from the game's callers and handing on
// to System.Text.Json: objects decode to Dictionary<string, object>, arrays to List<object>, numbers to long or
// double, strings, bools and null as themselves; text that is not a JSON object decodes to null.
using System.Collections.Generic;
using System.Text.Json;

public static class JSON {
	public static IDictionary<string, object> Decode(string json) {
		if (string.IsNullOrEmpty(json)) return null;
		try {
			using (JsonDocument doc = JsonDocument.Parse(json)) return Value(doc.RootElement) as IDictionary<string, object>;
		} catch (JsonException) {
			return null;
		}
	}

	public static string Encode(object obj) {
		return JsonSerializer.Serialize(obj);
	}

	static object Value(JsonElement e) {
		switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Value(p.Value);
				return d;
			case JsonValueKind.Array:
				List<object> l = new List<object>();
				foreach (JsonElement x in e.EnumerateArray()) l.Add(Value(x));
				return l;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long n;
				return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
