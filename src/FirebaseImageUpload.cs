using System;
using UnityEngine;
using Firebase.Storage;

/// <summary>
/// Looks up a user's profile picture in Firebase Storage, where ImageUpload stores it under the
/// user's id.
/// </summary>
public class FirebaseImageUpload : MonoBehaviour {

	public static FirebaseImageUpload _instance;

	public const string STORAGE_FOLDER = "profilePics";

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Answers the picture's URL with code 1, or a message with code 0 when the user has none.
	/// </summary>
	public void DownloadImage(string uid, Action<string, int> callback)
	{
		Debug.Log("--- DownloadImage " + uid);
		StorageReference reference = FirebaseStorage.DefaultInstance.GetReference(STORAGE_FOLDER).Child(uid);
		reference.GetDownloadUrlAsync().ContinueWith(task => {
			if (task.IsFaulted || task.IsCanceled)
			{
				callback("No profile picture for " + uid, 0);
			}
			else
			{
				Debug.Log("--- profile picture url " + task.Result);
				callback(task.Result.ToString(), 1);
			}
		});
	}
}
