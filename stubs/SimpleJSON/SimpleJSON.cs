// Replacement for the SimpleJSON parser, not its code: JSON.Parse and the reads the game makes, on System.Text.Json.
using System.Text.Json;

namespace SimpleJSON {

	public static class JSON {
		public static JSONNode Parse(string text) {
			return new JSONNode(JsonDocument.Parse(text).RootElement);
		}
	}

	// A key or index that is not there gives a node whose Value is "".
	public class JSONNode {

		readonly JsonElement element;

		internal JSONNode(JsonElement element) {
			this.element = element;
		}

		public JSONNode this[string key] {
			get {
				JsonElement value;
				return new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value) ? value : default);
			}
		}

		public JSONNode this[int index] {
			get { return new JSONNode(element.ValueKind == JsonValueKind.Array && index < element.GetArrayLength() ? element[index] : default); }
		}

		public string Value {
			get { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.ValueKind == JsonValueKind.Number ? element.GetRawText() : ""; }
		}
	}
}
