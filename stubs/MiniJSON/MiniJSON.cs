// Stand-in for the MiniJSON Unity script (MiniJSON, MiniJsonExtensions): JSON text <-> Hashtable/ArrayList/string/double/bool/null, parsed by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJSON
{
	/// <summary>Objects become OrderedHashtable (insertion order), arrays ArrayList, numbers double; null on bad text.</summary>
	public static object jsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return FromElement(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	/// <summary>Compact JSON of IDictionary, IList, string, numbers, bool and null; any other value is written as the string of its ToString().</summary>
	public static string jsonEncode(object json)
	{
		MemoryStream stream = new MemoryStream();
		using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			Write(writer, json);
		return System.Text.Encoding.UTF8.GetString(stream.ToArray());
	}

	static object FromElement(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				// The MiniJSON script parses objects into a plain Hashtable, so its key order
				// follows hashing, while this stub keeps the order of the text.
				OrderedHashtable table = new OrderedHashtable();
				foreach (JsonProperty p in e.EnumerateObject())
					table[p.Name] = FromElement(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(FromElement(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	static void Write(Utf8JsonWriter w, object value)
	{
		switch (value)
		{
			case null:
				w.WriteNullValue();
				break;
			case string s:
				w.WriteStringValue(s);
				break;
			case bool b:
				w.WriteBooleanValue(b);
				break;
			case IDictionary dict:
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					Write(w, entry.Value);
				}
				w.WriteEndObject();
				break;
			case IList list:
				w.WriteStartArray();
				foreach (object item in list)
					Write(w, item);
				w.WriteEndArray();
				break;
			case float f:
				if (float.IsFinite(f)) w.WriteNumberValue(f); else w.WriteNullValue();
				break;
			case double d:
				if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteNullValue();
				break;
			case decimal m:
				w.WriteNumberValue(m);
				break;
			case ulong u:
				w.WriteNumberValue(u);
				break;
			case sbyte or byte or short or ushort or int or uint or long:
				w.WriteNumberValue(Convert.ToInt64(value));
				break;
			default:
				w.WriteStringValue(value.ToString());
				break;
		}
	}
}

public static class MiniJsonExtensions
{
	/// <summary>The array that the text holds, or null when it holds none.</summary>
	public static ArrayList arrayListFromJson(string json)
	{
		return MiniJSON.jsonDecode(json) as ArrayList;
	}
}

/// <summary>
/// A Hashtable that enumerates (foreach, Keys, Values, CopyTo) in insertion order; a replaced key keeps its place.
/// Plain Hashtable order follows string hash codes, which .NET randomizes per process.
/// </summary>
public class OrderedHashtable : Hashtable, IEnumerable
{
	readonly List<object> order = new List<object>();

	public OrderedHashtable() { }

	public override object this[object key]
	{
		get { return base[key]; }
		set
		{
			if (!base.ContainsKey(key))
				order.Add(key);
			base[key] = value;
		}
	}

	public override void Add(object key, object value)
	{
		base.Add(key, value);
		order.Add(key);
	}

	public override void Remove(object key)
	{
		if (base.ContainsKey(key))
		{
			base.Remove(key);
			order.Remove(key);
		}
	}

	public override void Clear()
	{
		base.Clear();
		order.Clear();
	}

	public override ICollection Keys
	{
		get { return new ArrayList(order); }
	}

	public override ICollection Values
	{
		get
		{
			ArrayList values = new ArrayList(order.Count);
			foreach (object key in order)
				values.Add(base[key]);
			return values;
		}
	}

	public override object Clone()
	{
		OrderedHashtable copy = new OrderedHashtable();
		foreach (object key in order)
			copy[key] = base[key];
		return copy;
	}

	public override void CopyTo(Array array, int arrayIndex)
	{
		foreach (object key in order)
			array.SetValue(new DictionaryEntry(key, base[key]), arrayIndex++);
	}

	public override IDictionaryEnumerator GetEnumerator()
	{
		return new Enumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	sealed class Enumerator : IDictionaryEnumerator
	{
		readonly OrderedHashtable table;
		readonly object[] keys;
		int index = -1;

		public Enumerator(OrderedHashtable table)
		{
			this.table = table;
			keys = table.order.ToArray();
		}

		public bool MoveNext() { return ++index < keys.Length; }
		public void Reset() { index = -1; }
		public DictionaryEntry Entry { get { return new DictionaryEntry(keys[index], table[keys[index]]); } }
		public object Key { get { return keys[index]; } }
		public object Value { get { return table[keys[index]]; } }
		public object Current { get { return Entry; } }
	}
}
