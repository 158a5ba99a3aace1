using System;
using System.Collections;
using System.Globalization;

// A mutable JSON object over a Hashtable: socket messages and replies, and every Firebase node value.
// Nested objects and arrays are kept as the raw Hashtable / ArrayList, so wrappers handed out by
// GetJsonObject / GetJsonArray edit the stored data itself.
public class MiniJsonObject
{
	Hashtable table;

	public MiniJsonObject()
	{
		table = new OrderedHashtable();
	}

	public MiniJsonObject(string json)
	{
		table = MiniJSON.jsonDecode(json) as Hashtable;
		if (table == null)
			table = new OrderedHashtable();
	}

	// A null table (the stored text was not an object) acts as an empty object.
	public MiniJsonObject(Hashtable table)
	{
		this.table = table != null ? table : new OrderedHashtable();
	}

	public Hashtable GetHashTable
	{
		get { return table; }
	}

	public void AddField(string key, string value)
	{
		table[key] = value;
	}

	public void AddField(string key, int value)
	{
		table[key] = value;
	}

	public void AddField(string key, bool value)
	{
		table[key] = value;
	}

	public void AddField(string key, MiniJsonObject value)
	{
		table[key] = value != null ? value.GetHashTable : null;
	}

	public void AddField(string key, MiniJsonArray value)
	{
		table[key] = value != null ? value.GetArrayList() : null;
	}

	public void AddField(string key, ArrayList value)
	{
		table[key] = value;
	}

	public void AddField(string key, Hashtable value)
	{
		table[key] = value;
	}

	// Non-string values come back as their text: integral numbers without a decimal part,
	// booleans as true/false, objects and arrays as JSON.
	public string GetField(string key, string defaultValue)
	{
		object value = table[key];
		if (value == null)
			return defaultValue;
		if (value is string)
			return (string)value;
		if (value is bool)
			return (bool)value ? "true" : "false";
		if (value is double || value is float)
		{
			double d = Convert.ToDouble(value);
			if (Math.Floor(d) == d && Math.Abs(d) < 9e18)
				return ((long)d).ToString(CultureInfo.InvariantCulture);
		}
		if (value is IDictionary || value is IList)
			return MiniJSON.jsonEncode(value);
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	// Numbers and numeric strings as int; the default otherwise.
	public int GetField(string key, int defaultValue)
	{
		object value = table[key];
		try
		{
			if (value is string)
				return Convert.ToInt32(double.Parse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture));
			if (value is IConvertible && !(value is bool))
				return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
		catch (FormatException) { }
		catch (OverflowException) { }
		catch (InvalidCastException) { }
		return defaultValue;
	}

	public bool GetField(string key, bool defaultValue)
	{
		object value = table[key];
		bool result;
		if (value is bool)
			return (bool)value;
		if (value is string && bool.TryParse((string)value, out result))
			return result;
		return defaultValue;
	}

	// Never null: a missing key gives an empty detached object, or with createIfMissing a new
	// object stored under the key.
	public MiniJsonObject GetJsonObject(string key, bool createIfMissing = false)
	{
		Hashtable nested = table[key] as Hashtable;
		if (nested == null && createIfMissing)
		{
			nested = new OrderedHashtable();
			table[key] = nested;
		}
		return new MiniJsonObject(nested);
	}

	// Wraps the stored list itself; a missing key gives an empty detached array, or with
	// createIfMissing a new list stored under the key.
	public MiniJsonArray GetJsonArray(string key, bool createIfMissing = false)
	{
		ArrayList list = table[key] as ArrayList;
		if (list == null)
		{
			list = new ArrayList();
			if (createIfMissing)
				table[key] = list;
		}
		return new MiniJsonArray(list);
	}

	public override string ToString()
	{
		return MiniJSON.jsonEncode(table);
	}
}
