using System;
using System.Collections;
using Firebase.Database;
using UnityEngine;

/// <summary>
/// Keeps which seat holds the room's lock (one client at a time auto-pays a charge) in the room's
/// "lockplayer" node; UIHandlerFirebase mirrors the node into Globals.lockPlayerId on every client.
/// </summary>
public class LockPlayer_firebase : MonoBehaviour
{
	public static LockPlayer_firebase _instance;

	public static string NODE_NAME = "lockplayer";
	public static string FIELD_NAME = "lockplayerid";

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Resets the lock node to no holder.
	/// </summary>
	public void initLockPlayerIdToFirebase()
	{
		setLockPlayerIdToFirebase(string.Empty);
	}

	/// <summary>
	/// Writes the holder: a seat id "Pn" takes the lock, an empty string releases it.
	/// </summary>
	public void setLockPlayerIdToFirebase(string playerId)
	{
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child(NODE_NAME);
		// Each call writes its own holder, also when a take and a release come in the same frame.
		reference.RunTransaction(mutableData => setLockPlayerTransaction(mutableData, playerId))
			.ContinueWith(task =>
			{
				if (task.Exception != null)
				{
					Debug.Log(task.Exception.ToString());
				}
				else if (task.IsCompleted)
				{
					Debug.Log("setLockPlayerIdToFirebase >> Transaction complete.");
				}
			});
	}

	TransactionResult setLockPlayerTransaction(MutableData mutableData, string playerId)
	{
		string data = mutableData.Value as string;
		MiniJsonObject jsonData;
		if (data != null)
		{
			jsonData = new MiniJsonObject(MiniJSON.jsonDecode(data) as Hashtable);
		}
		else
		{
			jsonData = new MiniJsonObject();
		}
		jsonData.AddField(FIELD_NAME, playerId);
		mutableData.Value = jsonData.ToString();
		return TransactionResult.Success(mutableData);
	}
}
