/*
 * Records in the room's playerleave_data node which players have left, as a leaveplayerlist array
 * of id objects next to an onlineplayerlist array. AddPlayerLeaveDataToFirebase resets both arrays
 * to empty. changePlayerLeaveDataToFirebase merges a list of player ids into leaveplayerlist
 * through a transaction. UpdatePlayerLeaveData consumes param_playerIdList as it merges, so the
 * lambda gives each run a fresh copy of the call's ids. Here onlineplayerlist is only ever written
 * as the empty array of the template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using UnityEngine;

public class EvPlayerLeave_firebase : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance, which callers use to reach this component.
    /// </summary>
    public static EvPlayerLeave_firebase _instance;

    /// <summary>
    /// Working list of the running transaction; UpdatePlayerLeaveData removes entries from it while
    /// merging.
    /// </summary>
    List<string> param_playerIdList = new List<string>();

    private void Awake()
    {
        _instance = this;
    }


    private void Start()
    {

    }

    public void AddPlayerLeaveDataToFirebase()
    {
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.
           GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("playerleave_data");

        // Overwrites the node, clearing both the leave list and the online list.
        reference.RunTransaction(AddPlayerLeaveDataTransaction)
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

    TransactionResult AddPlayerLeaveDataTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;

        MiniJsonObject jsonData = GetPlayerLeaveDataJson;
        mutableData.Value = jsonData.ToString();

        return TransactionResult.Success(mutableData);
    }

    MiniJsonObject GetPlayerLeaveDataJson
    {
        get
        {
            MiniJsonObject jsonObject = new MiniJsonObject();
            MiniJsonObject miniJsonActioncarddata = new MiniJsonObject();
            MiniJsonArray arrayObject = new MiniJsonArray();

            jsonObject.AddField("leaveplayerlist", arrayObject);
            MiniJsonArray arrayObjectr = new MiniJsonArray();
            jsonObject.AddField("onlineplayerlist", arrayObjectr);
         
            return jsonObject;
        }
    }

    public void changePlayerLeaveDataToFirebase(List<string> playerIdList)
    {
        param_playerIdList = playerIdList;
       

        DatabaseReference reference = FirebaseDatabase.DefaultInstance.
           GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("playerleave_data");

        // Each run edits its own copy of this call's ids, never the caller's list.
        List<string> playerIds = new List<string>(playerIdList);
        reference.RunTransaction(mutableData =>
            {
                param_playerIdList = new List<string>(playerIds);
                return changePlayerLeaveDataTransaction(mutableData);
            })
            .ContinueWith(task =>
            {
                if (task.Exception != null)
                {
                    Debug.Log(task.Exception.ToString());
                }
                else if (task.IsCompleted)
                {
                }

            });

    }

    /// <summary>
    /// Runs again on conflicting writes, each time from the call's full list of ids.
    /// </summary>
    TransactionResult changePlayerLeaveDataTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;
        MiniJsonObject jsonData;
        // An empty node gets only the template, with an empty leaveplayerlist; this call's ids are
        // not added in that case.
        if (data != null)
        {
            jsonData = new MiniJsonObject(MiniJSON.jsonDecode(data) as Hashtable);
            Debug.Log(" --------- changePlayerLeaveDataTransaction previois data >>" + jsonData.ToString());

            jsonData = UpdatePlayerLeaveData(jsonData);
        }
        else
        {
            jsonData = GetPlayerLeaveDataJson;
        }
        Debug.Log(" ------ changePlayerLeaveDataTransaction >>" + jsonData.ToString());

        mutableData.Value = jsonData.ToString();
       
        return TransactionResult.Success(mutableData);
    }

    MiniJsonObject UpdatePlayerLeaveData(MiniJsonObject parent)
    {
        MiniJsonArray arrayObjectLeave = parent.GetJsonArray("leaveplayerlist", true);
        // Drops from the working list each id already stored, comparing each entry's id field and
        // treating an entry without one as "0".
        for (int i = 0; i < arrayObjectLeave.Count; i++)
        {
            MiniJsonObject miniJsonObject = arrayObjectLeave.Get(i);
            if (param_playerIdList.IndexOf(miniJsonObject.GetField("id", "0")) != -1)
            {
                int index = param_playerIdList.IndexOf(miniJsonObject.GetField("id", "0"));
                // One occurrence is removed per stored entry, so an id passed twice in one call is
                // appended once more even if it is already stored.
                param_playerIdList.RemoveAt(index);
            }
        }
        // What remains is new: stored [{"id":"a"}] with ids ["a","b"] leaves ["b"], giving
        // [{"id":"a"},{"id":"b"}].
        for (int i = 0; i < param_playerIdList.Count; i++)
        {
            MiniJsonObject miniJsonObject = new MiniJsonObject();
            miniJsonObject.AddField("id", param_playerIdList[i]);
            arrayObjectLeave.Add(miniJsonObject);
        }   
        parent.AddField("leaveplayerlist", arrayObjectLeave.GetArrayList());
        return parent;
    }
}
