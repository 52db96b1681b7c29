// Stand-in for TinyJSON: reads and writes JSON on System.Text.Json, mapping objects by their public fields as TinyJSON does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace TinyJSON {
	[Flags]
	public enum EncodeOptions {
		/// <summary>
		/// Only None and PrettyPrint exist here; TinyJSON's EncodeOptions also offers options such
		/// as NoTypeHints and IncludePublicProperties.
		/// </summary>
		None = 0,
		PrettyPrint = 1
	}

	/// <summary>Leaves a field out of encoding and decoding.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class SkipAttribute : Attribute { }

	/// <summary>A loaded JSON value, turned into objects by Make.</summary>
	public sealed class Variant {
		/// <summary>
		/// This stub's Variant only offers Make; TinyJSON's Variant also gives access by key and by
		/// index and converts implicitly to primitive types.
		/// </summary>
		readonly JsonElement e;

		internal Variant(JsonElement e) {
			this.e = e;
		}

		public T Make<T>() {
			return (T)JSON.Decode(e, typeof(T));
		}
	}

	public static class JSON {
		static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		public static Variant Load(string json) {
			using (JsonDocument doc = JsonDocument.Parse(json, readOptions)) {
				return new Variant(doc.RootElement.Clone());
			}
		}

		public static void MakeInto<T>(Variant data, out T item) {
			item = data.Make<T>();
		}

		public static string Dump(object data, EncodeOptions options = EncodeOptions.None) {
			JsonWriterOptions o = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			if ((options & EncodeOptions.PrettyPrint) != 0) {
				o.Indented = true;
				o.IndentCharacter = '\t';
				o.IndentSize = 1;
			}
			MemoryStream s = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(s, o)) {
				Encode(w, data);
			}
			return System.Text.Encoding.UTF8.GetString(s.ToArray());
		}

		static IEnumerable<FieldInfo> Fields(Type t) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (!f.IsDefined(typeof(SkipAttribute), true)) yield return f;
			}
		}

		static void Encode(Utf8JsonWriter w, object v) {
			switch (v) {
				case null: w.WriteNullValue(); return;
				case string s: w.WriteStringValue(s); return;
				case bool b: w.WriteBooleanValue(b); return;
				case Enum _: w.WriteStringValue(v.ToString()); return;
				case float f: w.WriteNumberValue(f); return;
				case double d: w.WriteNumberValue(d); return;
				case decimal m: w.WriteNumberValue(m); return;
				case char c: w.WriteStringValue(c.ToString()); return;
				case ulong u: w.WriteNumberValue(u); return;
				case IConvertible n when v.GetType().IsPrimitive: w.WriteNumberValue(n.ToInt64(CultureInfo.InvariantCulture)); return;
				case IDictionary dict:
					w.WriteStartObject();
					foreach (DictionaryEntry en in dict) {
						w.WritePropertyName(Convert.ToString(en.Key, CultureInfo.InvariantCulture));
						Encode(w, en.Value);
					}
					w.WriteEndObject();
					return;
				case IEnumerable list:
					w.WriteStartArray();
					foreach (object item in list) Encode(w, item);
					w.WriteEndArray();
					return;
			}
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(v.GetType())) {
				w.WritePropertyName(f.Name);
				Encode(w, f.GetValue(v));
			}
			w.WriteEndObject();
		}

		/// <summary>Builds a value of type t from e; objects get the JSON members that match their public fields.</summary>
		internal static object Decode(JsonElement e, Type t) {
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(object)) return Natural(e);
			Type nullable = Nullable.GetUnderlyingType(t);
			if (nullable != null) return Decode(e, nullable);
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			string text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t.IsEnum) return Enum.Parse(t, text, true);
			if (t == typeof(bool)) return bool.Parse(text);
			if (t.IsPrimitive || t == typeof(decimal)) {
				if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) return Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
				return Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
			}
			if (t.IsArray) {
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray()) a.SetValue(Decode(item, et), i++);
				return a;
			}
			object o = Activator.CreateInstance(t, true);
			if (o is IDictionary dict) {
				Type[] kv = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(string), typeof(object) };
				foreach (JsonProperty p in e.EnumerateObject()) {
					object key = kv[0].IsEnum ? Enum.Parse(kv[0], p.Name, true) : Convert.ChangeType(p.Name, kv[0], CultureInfo.InvariantCulture);
					dict[key] = Decode(p.Value, kv[1]);
				}
			} else if (o is IList list) {
				Type et = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Decode(item, et));
			} else {
				foreach (FieldInfo f in Fields(t)) {
					if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(o, Decode(v, f.FieldType));
				}
			}
			return o;
		}

		/// <summary>A value with no target type: objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers double.</summary>
		static object Natural(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object: return Decode(e, typeof(Dictionary<string, object>));
				case JsonValueKind.Array: return Decode(e, typeof(List<object>));
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				default: return e.GetBoolean();
			}
		}
	}
}
