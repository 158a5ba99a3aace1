/*
 * Publishes a confiscation to the room's ConfiscationPropertyCardDetailsEvent node: the id of a
 * player and the ids of the property cards involved. AddConfiscationEvtToFirebase resets the node
 * to a template. ConfiscatedDataToFirebase stores the player and cards in param_ fields and starts
 * a transaction whose handler writes them into the stored json. The handler reads those fields
 * directly rather than values captured per call, so it uses whatever the latest call set at the
 * moment it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using UnityEngine;

/// <summary>
/// Sends the player and the property cards of a confiscation event.
/// </summary>
public class ConfiscationPropertyCardDetailsEvent : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance, which callers use to reach this component.
    /// </summary>
    public static ConfiscationPropertyCardDetailsEvent _instance;

    string param_playerId = string.Empty;
    /// <summary>
    /// Holds the caller's list itself rather than a copy, so the caller must leave it unchanged
    /// until the transaction has run.
    /// </summary>
    List<int> param_cardIdList = new List<int>();


    private void Awake()
    {
        _instance = this;
    }

    #region Confiscation
    public void AddConfiscationEvtToFirebase()
    {
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.
            GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("ConfiscationPropertyCardDetailsEvent");

        reference.RunTransaction(AddConfiscationEvtDataTransaction)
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

    TransactionResult AddConfiscationEvtDataTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;

        MiniJsonObject jsonData = GetConfiscationDataJson;
        mutableData.Value = jsonData.ToString();

        return TransactionResult.Success(mutableData);
    }

    MiniJsonObject GetConfiscationDataJson
    {
        get
        {
            MiniJsonObject jsonObject = new MiniJsonObject();
            MiniJsonObject parentObject = new MiniJsonObject();
            MiniJsonObject playerIdObject = new MiniJsonObject();
            // In the template playerId is an empty object rather than a string; writing an event
            // sets it to the player id string.
            jsonObject.AddField("playerId", playerIdObject);
            MiniJsonArray cardIdList = new MiniJsonArray();
            jsonObject.AddField("cardIdList", cardIdList);

            return jsonObject;
        }
    }

    public void ConfiscatedDataToFirebase(string playerId, List<int> cardIdList)
    {

        param_playerId = playerId;
        param_cardIdList = cardIdList;

        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).
            Child(Globals.myRoomId).Child("ConfiscationPropertyCardDetailsEvent");

        // The handler runs once per attempt against the cached or server value, each time reading
        // the param_ fields as they are then.
        reference.RunTransaction(changeConfiscationDataTransaction)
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

    TransactionResult changeConfiscationDataTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;
        MiniJsonObject jsonData;
        // Only a stored value receives the player and cards; an empty node gets just the template,
        // so this call's data is not written in that case.
        if (data != null)
        {
            jsonData = new MiniJsonObject(MiniJSON.jsonDecode(data) as Hashtable);
            Debug.Log(" --------- changeConfiscationDataTransaction previois data >>" + jsonData.ToString());

            jsonData = UpdateConfiscationData(jsonData);
        }
        else
        {
            jsonData = GetConfiscationDataJson;
        }
        Debug.Log(" ------ changeConfiscationDataTransaction >>" + jsonData.ToString());
        // Set the Result value to newData
        mutableData.Value = jsonData.ToString();
        // Report success
        return TransactionResult.Success(mutableData);
    }


    // Update the Confiscation json with the player and the confiscated card ids
    MiniJsonObject UpdateConfiscationData(MiniJsonObject parent)
    {
        parent.AddField("playerId", param_playerId);
        MiniJsonArray cardIdListArrayObj = new MiniJsonArray();
        // Cards are written as {"id": n} objects, so [3, 11] becomes [{"id":3},{"id":11}].
        for (int i = 0; i < param_cardIdList.Count; i++)
        {
            MiniJsonObject cardIdObj = new MiniJsonObject();
            cardIdObj.AddField("id", param_cardIdList[i]);
            cardIdListArrayObj.Add(cardIdObj);
        }
        parent.AddField("cardIdList", cardIdListArrayObj.GetArrayList());

        return parent;
    }
    #endregion
}
