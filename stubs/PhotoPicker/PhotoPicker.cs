// Stand-in: the device's photo picker (a native gallery plugin); it hands over the image file named by the player's --photo setting, and is cancelled without it.
using System;
using System.IO;
using UnityEngine;

public static class PhotoPicker
{
	/// <summary>Calls back with the chosen image file's path, or null when the choice is cancelled.</summary>
	public static void PickImage(Action<string> callback)
	{
		string path = StandIn.Host.Photo;
		if (path != null && !File.Exists(path))
		{
			Debug.Log("PhotoPicker: no file " + path);
			path = null;
		}
		callback(path);
	}
}
