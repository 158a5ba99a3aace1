/*
 * Tracks whose turn it is in the room's currentplayer node, a json object holding one
 * currentplayer number. AddCurrentPlayerToFirebase writes 1 and, once its transaction completes
 * without an exception, calls UIHandlerFirebase.turnChange(1). changeCurrentPlayerToFirebase
 * copies GameManager's playerTurnCount into the stored object. The change handler reads
 * playerTurnCount when Firebase runs it, not when the change is requested.
 */
using System;
using System.Collections;
using Firebase.Database;
using UnityEngine;

public class CurrentPlayer_firebase : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance, which callers use to reach this component.
    /// </summary>
    public static CurrentPlayer_firebase _instance;
    int currentPlayerParamLimit = -1;

    private void Awake()
    {
        _instance = this;
    }


    private void Start()
    {

    }

    public void AddCurrentPlayerToFirebase()
    {
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.
            GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("currentplayer");

        // The handler discards the stored value, so this restarts the turn order at 1 whatever the
        // node held.
        reference.RunTransaction(AddCurrentPlayerTransaction)
            .ContinueWith(task => {
                if (task.Exception != null)
                {
                    Debug.Log(task.Exception.ToString());

                }
                else if (task.IsCompleted)
                {
                    // Runs in the task continuation only after the write has succeeded, so the
                    // turn change follows a stored value of 1.
                    UIHandlerFirebase._instance.turnChange(1);
                    Debug.Log("AddCurrentPlayerToFirebase >> Transaction complete.");
                }

            });
    }

    TransactionResult AddCurrentPlayerTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;

        MiniJsonObject jsonData = GetCurrentPlayerJson;
        mutableData.Value = jsonData.ToString();

        return TransactionResult.Success(mutableData);
    }

    MiniJsonObject GetCurrentPlayerJson
    {
        get
        {
            MiniJsonObject jsonObject = new MiniJsonObject();
            MiniJsonObject boardObject = new MiniJsonObject();
            MiniJsonObject parentObject = new MiniJsonObject();
            jsonObject.AddField("currentplayer", 1);
            return jsonObject;
        }
    }

    public void changeCurrentPlayerToFirebase()
    {
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).
            Child(Globals.myRoomId).Child("currentplayer");

        reference.RunTransaction(changeCurrentPlayerTransaction)
            .ContinueWith(task =>
            {
                if (task.Exception != null)
                {
                    Debug.Log(task.Exception.ToString());
                }
                else if (task.IsCompleted)
                {
                    Debug.Log("changeCurrentPlayerToFirebase Transaction complete.");
                }

            });

    }

    TransactionResult changeCurrentPlayerTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;
        MiniJsonObject jsonData;
        // An empty node is reset to turn 1 rather than receiving playerTurnCount.
        if (data != null)
        {
            Debug.Log("databaseValue " + data);
            jsonData = new MiniJsonObject(MiniJSON.jsonDecode(data) as Hashtable);

            jsonData = UpdateCurrentPlayer(jsonData);
        }
        else
        {
            jsonData = GetCurrentPlayerJson;
        }
        Debug.Log("after json value " + jsonData.ToString());
        Debug.Log("step 1");
        // Set the Result value to newData
        mutableData.Value = jsonData.ToString();
        Debug.Log("step 2");
        // Report success
        return TransactionResult.Success(mutableData);
    }

    MiniJsonObject UpdateCurrentPlayer(MiniJsonObject parent)
    {

        // Sets only currentplayer; any other fields decoded from the stored object are passed
        // through.
        parent.AddField("currentplayer", GameManager._instance.playerTurnCount);
        return parent;
    }

}
