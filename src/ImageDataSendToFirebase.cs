/*
 * Publishes this player's profile image URL under user_profile_link in the current room's node,
 * keyed by GameManager's MyID, and caches the room's map of ids to links for GetImageLink.
 * StartLoopForProfileImageAdd runs a coroutine that retries the transaction every half second of
 * real time. It stops when a run finds this player's entry already stored or when the URL is
 * empty. Each transaction run replaces the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Unity.Editor;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Storage;
using Firebase.Unity;

public class ImageDataSendToFirebase : MonoBehaviour {

	public static ImageDataSendToFirebase _instance = null;

	MiniJsonObject latestMiniJsonObject;

	void Start()
	{
		_instance = this;
	}

	public void SetLatestJsonObject(MiniJsonObject obj)
	{
		latestMiniJsonObject = obj;
	}

	bool selfProfilePicExits = false;

	/// <summary>
	/// Clears the cache and the flag first, so links from an earlier room are not returned until a
	/// transaction runs.
	/// </summary>
	public void StartLoopForProfileImageAdd()
	{
		latestMiniJsonObject = null;
		selfProfilePicExits = false;
		StartCoroutine("ProfileImageAddLoop");
	}

	public void Reset()
	{
		latestMiniJsonObject = null;
		selfProfilePicExits = false;
		StopCoroutine("ProfileImageAddLoop");
	}

	IEnumerator ProfileImageAddLoop()
	{
		// The first successful write does not end the loop; a later run finds the non-empty entry,
		// aborts and sets the flag.
		while (!selfProfilePicExits)
		{
			if(Globals.userProfImgUrl.Trim().Length == 0)
			{
				selfProfilePicExits = true;
				StopCoroutine("ProfileImageAddLoop");

				break;

			}

			AddPlayerImageToFirebase();
			yield return new WaitForSecondsRealtime(0.5f);
		}
	}

	private void AddPlayerImageToFirebase()
	{
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("user_profile_link");
		reference.RunTransaction(this.AddProfileLink)
		  .ContinueWith(task => {
			  if (task.Exception != null)
			  {
				  Debug.Log(task.Exception.ToString());
			  }
			  else if (task.IsCompleted)
			  {
			  }
		  });
	}

	// Run an update transaction on the node specified
	TransactionResult AddProfileLink(MutableData mutableData)
	{

		string databaseValue = mutableData.Value as string;

		MiniJsonObject json;
		if (databaseValue != null)
		{
			json = new MiniJsonObject(MiniJSON.jsonDecode(databaseValue) as Hashtable);

			Debug.Log(" --------- ImageTransaction previois data >>" + json.ToString());

			string isCurPlayerExits = json.GetField(GameManager._instance.MyID, string.Empty);

			// A link made only of whitespace counts as absent and is overwritten.
			if (isCurPlayerExits.Trim().Length > 0)
			{
				Debug.Log("--- profile pic exits , lets abort");
				latestMiniJsonObject = json;
				selfProfilePicExits = true;
				return TransactionResult.Abort();
			}

			json.AddField(GameManager._instance.MyID, Globals.userProfImgUrl);
		}
		else
		{
			json = new MiniJsonObject();
			json.AddField(GameManager._instance.MyID, Globals.userProfImgUrl);
		}

		latestMiniJsonObject = json;
		Debug.Log(" ------ ImageTransaction new data >>" + json.ToString());
		mutableData.Value = (json.ToString());
		return TransactionResult.Success(mutableData);
	}

	/// <summary>
	/// Returns an empty string while nothing is cached or when id has no entry.
	/// </summary>
	public string GetImageLink( string id)
	{
		string profLink = string.Empty;

			if (latestMiniJsonObject != null)
			{
				profLink = latestMiniJsonObject.GetField(id, string.Empty);
			}
		

		return profLink;
	}
}
