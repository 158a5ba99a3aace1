// Stand-in for the iTween plugin's iTweenPath: a named list of points, set by the scene or prefab file.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	static readonly List<iTweenPath> paths = new List<iTweenPath>();

	void Awake()
	{
		paths.Add(this);
	}

	void OnDestroy()
	{
		paths.Remove(this);
	}

	/// <summary>The nodes of the latest live path of that name; an empty array when there is none.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		for (int i = paths.Count - 1; i >= 0; i--)
		{
			if (paths[i] != null && paths[i].pathName == requestedName)
				return paths[i].nodes.ToArray();
		}
		Debug.Log("iTweenPath: no path named " + requestedName);
		return new Vector3[0];
	}
}
