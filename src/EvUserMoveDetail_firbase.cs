using System;
using System.Collections;
using UnityEngine;
using Firebase.Unity.Editor;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Storage;
using Firebase.Unity;

/// <summary>
/// Holds the room's "evtusermovedetail" node: one JSON string with name, user, type and card,
/// overwritten on every move so only the latest move is kept.
/// </summary>
public class EvUserMoveDetail_firbase : MonoBehaviour
{
	public static EvUserMoveDetail_firbase _instance;
	void Awake()
	{
		_instance = this;
	}
	void Start()
	{

	}
	public void AddEvUserMoveDetailToFirebase()
	{
		// The path depends on Globals.myRoomId, so this must run after a room id is set.
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("evtusermovedetail");
		reference.RunTransaction(this.AddEvUserMoveDetailTransaction)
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
	TransactionResult AddEvUserMoveDetailTransaction(MutableData mutableData)
	{
		// Obtain the latest value at this node.  It will be null if it doesn't exist
		string databaseValue = mutableData.Value as string;

		// The stored value is ignored, so this resets the node to four empty fields whatever was
		// there.
		MiniJsonObject json = GetEvUserMoveDetailJson;

		mutableData.Value = json.ToString();
		// Return success with the mutable data that we want to save
		return TransactionResult.Success(mutableData);
	}
	private MiniJsonObject GetEvUserMoveDetailJson
	{
		get
		{
			MiniJsonObject root = new MiniJsonObject();
			root.AddField("name", string.Empty);
			root.AddField("user", string.Empty);
			root.AddField("type", string.Empty);
			root.AddField("card", string.Empty);
			return root;
		}
	}
	/// <summary>
	/// These fields carry the arguments into the transaction callback, which can run more than
	/// once; each run sets them again from its own call's arguments.
	/// </summary>
	string param_name = string.Empty;
	string param_user = string.Empty;
	string param_type = string.Empty;

	string param_card = string.Empty;
	public void changeEvUserMoveDetailToFirebase(string _name, string _user, string _type, string _card)
	{
		param_name = _name;
		param_user = _user;
		param_type = _type;

		param_card = _card;
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("evtusermovedetail");
		reference.RunTransaction(mutableData =>
			{
				param_name = _name; param_user = _user; param_type = _type; param_card = _card;
				return changeEvUserMoveDetailTransaction(mutableData);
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
	TransactionResult changeEvUserMoveDetailTransaction(MutableData mutableData)
	{

		string databaseValue = mutableData.Value as string;
		MiniJsonObject json;
		if (databaseValue != null)
		{

			// All four fields are overwritten, so nothing from the previous move survives the
			// merge.
			json = new MiniJsonObject(MiniJSON.jsonDecode(databaseValue) as Hashtable);

			json = UpdateEvUserMoveDetail(json);
		}
		else
		{
			json = UpdateEvUserMoveDetail(GetEvUserMoveDetailJson);
		}

		mutableData.Value = (json.ToString());
		return TransactionResult.Success(mutableData);
	}
	private MiniJsonObject UpdateEvUserMoveDetail(MiniJsonObject parent)
	{
		parent.AddField("name", param_name);
		parent.AddField("user", param_user);
		parent.AddField("type", param_type);

		parent.AddField("card", param_card);
		return parent;
	}
}
