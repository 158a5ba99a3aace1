/*
 * Writes a forced-deal event, made of a player id and a card id, as one JSON string at
 * evforcedealcard under the current room's node in Firebase Realtime Database.
 * AddForceDealDetailsEventToFirebase resets the node to an empty player id and card 0.
 * changeForceDealDetailsEventToFirebase stores its arguments in fields, then runs a transaction
 * that decodes whatever string is there, sets both fields and writes it back. Globals.myRoomId
 * must be set before either call, because it chooses the room path, and failures are only logged.
 */
using System;
using System.Collections;
using UnityEngine;
using Firebase.Unity.Editor;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Storage;
using Firebase.Unity;

public class ForceDealDetailsEvent_firebase : MonoBehaviour
{
	public static ForceDealDetailsEvent_firebase _instance;
	void Awake()
	{
		_instance = this;
	}
	void Start()
	{
		
	}
	public void AddForceDealDetailsEventToFirebase()
	{
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("evforcedealcard");
		// The add transaction ignores the value it reads and always succeeds with the default
		// object, so it replaces any earlier event.
		reference.RunTransaction(this.AddForceDealDetailsEventTransaction)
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
	TransactionResult AddForceDealDetailsEventTransaction(MutableData mutableData)
	{
		// Obtain the latest value at this node.  It will be null if it doesn't exist
		string databaseValue = mutableData.Value as string;

		MiniJsonObject json = GetForceDealDetailsEventJson;

		mutableData.Value = json.ToString();
		// Return success with the mutable data that we want to save
		return TransactionResult.Success(mutableData);
	}
	private MiniJsonObject GetForceDealDetailsEventJson
	{
		get
		{
			MiniJsonObject root = new MiniJsonObject();
			root.AddField("playerId", string.Empty);
			root.AddField("cardId", 0);
			return root;
		}
	}
	/// <summary>
	/// The transaction callback reads these rather than its arguments; each run sets them again
	/// from its own call's arguments.
	/// </summary>
	string param_playerId = string.Empty;
	int param_cardId;
	public void changeForceDealDetailsEventToFirebase(string playerId, int cardId)
	{
		param_playerId = playerId;
		param_cardId = cardId;
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("evforcedealcard");
		// Firebase may call the handler more than once, retrying on a fresher value, so the lambda
		// sets the fields again from the captured arguments before each build of the JSON.
		reference.RunTransaction(mutableData =>
			{
				param_playerId = playerId; param_cardId = cardId;
				return changeForceDealDetailsEventTransaction(mutableData);
			})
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
	TransactionResult changeForceDealDetailsEventTransaction(MutableData mutableData)
	{

		string databaseValue = mutableData.Value as string;
		MiniJsonObject json;
		// A null or non-string value, as on an empty node, falls back to the default object, which
		// then takes both arguments; for example, playerId p2 and cardId 7 on an empty node store
		// playerId p2 and cardId 7.
		if (databaseValue != null)
		{

			json = new MiniJsonObject(MiniJSON.jsonDecode(databaseValue) as Hashtable);
			Debug.Log(" --------- changeForceDealDetailsEventTransaction previois data >>" + json.ToString());

			json = UpdateForceDealDetailsEvent(json);
		}
		else
		{
			json = UpdateForceDealDetailsEvent(GetForceDealDetailsEventJson);
		}
		Debug.Log(" ------ changeForceDealDetailsEventTransaction >>" + json.ToString());
		mutableData.Value = (json.ToString());
		return TransactionResult.Success(mutableData);
	}
	private MiniJsonObject UpdateForceDealDetailsEvent(MiniJsonObject parent)
	{
		parent.AddField("playerId", param_playerId);
		parent.AddField("cardId", param_cardId);

		return parent;
	}
}
