using System.Collections;

// A JSON array over an ArrayList; objects are stored as their Hashtable, so decoded and added
// elements read back alike.
public class MiniJsonArray
{
	ArrayList list;

	public MiniJsonArray()
	{
		list = new ArrayList();
	}

	// Wraps a list stored in a MiniJsonObject (MiniJsonObject.GetJsonArray).
	internal MiniJsonArray(ArrayList list)
	{
		this.list = list;
	}

	public int Count
	{
		get { return list.Count; }
	}

	public void Add(MiniJsonObject item)
	{
		list.Add(item != null ? item.GetHashTable : null);
	}

	public void AddString(string item)
	{
		list.Add(item);
	}

	public MiniJsonObject Get(int index)
	{
		return new MiniJsonObject(list[index] as Hashtable);
	}

	// The wrapper's own list, not a copy.
	public ArrayList GetArrayList()
	{
		return list;
	}
}
