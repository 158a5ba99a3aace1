/*
 * Keeps a room's shared game state as one JSON string at game_data under the current room's node
 * in Firebase Realtime Database. AddGameDataToFirebase overwrites it with a starting template.
 * AddOrEditGameDataToFirebase passes a command string through strParameter to a transaction that
 * decodes the stored JSON and either counts another player coming online or records this client's
 * id as the winner. An empty or non-string node gets the template instead, so the first edit only
 * creates the default state. Globals.myRoomId must be set beforehand.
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

public class GameData_firebase : MonoBehaviour
{
	public static GameData_firebase _instance;
	void Awake()
	{
		_instance = this;
	}
	void Start()
	{
		
	}
	public void AddGameDataToFirebase()
	{
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("game_data");
		reference.RunTransaction(this.AddGameDataTransaction)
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
	TransactionResult AddGameDataTransaction(MutableData mutableData)
	{
		// Obtain the latest value at this node.  It will be null if it doesn't exist
		string databaseValue = mutableData.Value as string;

		MiniJsonObject json = GetGameDataJson;

		mutableData.Value = json.ToString();
		// Return success with the mutable data that we want to save
		return TransactionResult.Success(mutableData);
	}
	/// <summary>
	/// A new object is built on every access, so a caller can change the result without affecting
	/// any other copy of the template.
	/// </summary>
	private MiniJsonObject GetGameDataJson
	{
		get
		{
			MiniJsonObject root = new MiniJsonObject();

			MiniJsonArray actioncarddeck = new MiniJsonArray();
			root.AddField("actioncarddeck", actioncarddeck);

			root.AddField("gamepause", false);

			MiniJsonArray currentplayedcard = new MiniJsonArray();
			root.AddField("currentplayedcard", currentplayedcard);

			MiniJsonArray cardplayagainst = new MiniJsonArray();
			root.AddField("cardplayagainst", cardplayagainst);

			MiniJsonArray onlinePlayers = new MiniJsonArray();
			onlinePlayers.AddString("p1");
			onlinePlayers.AddString("p2");
			onlinePlayers.AddString("p3");
			root.AddField("onlinePlayers", onlinePlayers);

			root.AddField("cardplayedby", "player2");

			root.AddField("playerCameOnline", 0);

			MiniJsonObject player = new MiniJsonObject();
			MiniJsonArray handcards = new MiniJsonArray();
			player.AddField("handcards", handcards);
			MiniJsonArray propertycards = new MiniJsonArray();
			player.AddField("propertycards", propertycards);

			root.AddField("player1", player);

			root.AddField("winplayer", string.Empty);
			return root;
		}
	}
	public string strParameter = string.Empty;
	public string strParameterForGameData = string.Empty;
	public void AddOrEditGameDataToFirebase(string parameterStr)
	{
		Debug.Log("AddScore=============parameterStr>>>");
		strParameter = parameterStr;
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("game_data");
		// The handler can run again on a newer server value, so it sets strParameter from its own
		// argument before each run rather than relying on the assignment above.
		reference.RunTransaction(mutableData =>
			{
				strParameter = parameterStr;
				return AddOrEditGameDataTransaction(mutableData);
			})
	  .ContinueWith(task => {
		  if (task.Exception != null)
		  {
			  Debug.Log(task.Exception.ToString());
		  }
		  else if (task.IsCompleted)
		  {
			  Debug.Log("Transaction complete.");
		  }
	  });
	}
	TransactionResult AddOrEditGameDataTransaction(MutableData mutableData)
	{

		Debug.Log("AddOrEditGameDataTransaction=========================>>>" + strParameter);

		string databaseValue = mutableData.Value as string;
		MiniJsonObject json;
		if (databaseValue != null)
		{
			Debug.Log("databaseValue " + databaseValue);
			json = new MiniJsonObject(MiniJSON.jsonDecode(databaseValue) as Hashtable);

			// Any other command string leaves the decoded JSON unchanged, and it is written back
			// as it is.
			if (strParameter == "playerCameOnline")
			{
				Debug.Log("AddOrEditGameDataTransaction=========================strParameter>>>" + strParameter);
				json = UpdateOnlinePlayerStatus(json);
			}
			else if (strParameter == "gamestatus")
			{
				// The winner recorded is this client's MyID, not a value passed in by the caller.
				json = UpdateGameResult(json, GameManager._instance.MyID);
			}
		}
		else
		{
			json = GetGameDataJson;
		}
		Debug.Log("after json value " + json.ToString());
		Debug.Log("step 1");
		mutableData.Value = (json.ToString());
		Debug.Log("step 2");
		return TransactionResult.Success(mutableData);
	}

	private MiniJsonObject UpdateOnlinePlayerStatus(MiniJsonObject parent)
	{
		// A missing counter reads as the default 0, and a stored 2 becomes 3. Because this runs
		// inside the transaction, clients that update at the same time each add one to the latest
		// value.
		int count = parent.GetField("playerCameOnline", 0);
		count = count + 1;
		parent.AddField("playerCameOnline", count);
		return parent;
	}

	private MiniJsonObject UpdateGameResult(MiniJsonObject parent, string value)
	{
		parent.AddField("winplayer", value);
		return parent;
	}

	private MiniJsonObject UpdateLeaveUser(MiniJsonObject parent, string value)
	{
		MiniJsonArray snaps = parent.GetJsonArray("leaveusers", true);
		parent.AddField("winplayer", value);
		return parent;
	}
}
