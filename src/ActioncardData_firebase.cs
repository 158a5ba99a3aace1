/*
 * Keeps the room's actioncard_data node in the Firebase Realtime Database holding one played
 * action card: its index, required amount, sender, receiver ids and time quantity.
 * AddActioncardDataToFirebase writes an empty template over the node.
 * changeActionCardDataToFirebase merges one card's values into the stored json through a
 * transaction, and fills the template instead when the node is empty. The transaction handler
 * takes only the node data, so it reads the card from the param_ fields. Each call, and each run
 * of its handler, sets those fields again from values captured for that call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using UnityEngine;

/// <summary>
/// Send and receive action card data
/// </summary>

public class ActioncardData_firebase : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance, so callers reach this component through it once the
    /// scene has loaded.
    /// </summary>
    public static ActioncardData_firebase _instance;
    /// <summary>
    /// The param_ fields carry one call's values into changeActionCardDataTransaction, which
    /// receives nothing but the node data.
    /// </summary>
    string param_cardIndex = string.Empty;
    string param_requiredAmount = string.Empty;
    string param_sender = string.Empty;
    List<string> param_receiverList = new List<string>();
    string param_timeQuantity = string.Empty;

    private void Awake()
    {
        _instance = this;
    }


    private void Start()
    {

    }

    public void AddActioncardDataToFirebase()
    {
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.
           GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("actioncard_data");

        // The handler ignores the stored value and writes the template, so any card already
        // published under the node is cleared.
        reference.RunTransaction(AddActioncardDataTransaction)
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

    TransactionResult AddActioncardDataTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;

        MiniJsonObject jsonData = GetAddActioncardDataJson;
        mutableData.Value = jsonData.ToString();

        return TransactionResult.Success(mutableData);
    }

    /// <summary>
    /// Built fresh on each read, so changing the returned object does not affect later reads;
    /// receiver starts as an empty array and the other fields as empty strings.
    /// </summary>
    MiniJsonObject GetAddActioncardDataJson
    {
        get
        {
            MiniJsonObject jsonObject = new MiniJsonObject();
            MiniJsonObject miniJsonActioncarddata = new MiniJsonObject();
            jsonObject.AddField("cardIndex", "");
            jsonObject.AddField("requiredAmount", "");
            jsonObject.AddField("sender", "");
            MiniJsonArray arrayObject = new MiniJsonArray();
            jsonObject.AddField("receiver", arrayObject);
            jsonObject.AddField("timeQuantity", "");

            return jsonObject;
        }
    }

    public void changeActionCardDataToFirebase(GameObject cardObj, string requiredAmount, string sender, List<string> receiver, string timeQuantity)
    {

        // cardObj must carry a Cards component; its indexId is sent as a string, so index 7
        // becomes "7".
        param_cardIndex = cardObj.GetComponent<Cards>().indexId.ToString();
        param_requiredAmount = requiredAmount;
        param_sender = sender;
        param_receiverList = receiver;
        param_timeQuantity = timeQuantity;

        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).
            Child(Globals.myRoomId).Child("actioncard_data");

        // Each call publishes its own card: a second call in the same frame (Rent, then
        // DoubleTheRent) would otherwise set these fields again before the first transaction runs.
        // The receivers are copied, so a caller that clears or reuses its list sends the same ones.
        string cardIndex = param_cardIndex;
        // The List constructor throws on null, so callers must pass a list, possibly an empty one.
        List<string> receivers = new List<string>(receiver);
        // Firebase may run this handler more than once, first against a locally cached value and
        // again whenever the server value differs, so the fields are restored at the start of
        // every run.
        reference.RunTransaction(mutableData =>
            {
                param_cardIndex = cardIndex; param_requiredAmount = requiredAmount; param_sender = sender; param_receiverList = receivers; param_timeQuantity = timeQuantity;
                return changeActionCardDataTransaction(mutableData);
            })
            .ContinueWith(task => {
                if (task.Exception != null)
                {
                    Debug.Log(task.Exception.ToString());
             }
                else if (task.IsCompleted)
                {
                    Debug.Log("Action card change data transaction.....fired");
            }

            });

    }
    TransactionResult changeActionCardDataTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;
        MiniJsonObject jsonData;
        // A null value means nothing is stored or cached yet, and the card is then written into a
        // fresh template instead of the decoded stored json.
        if (data != null)
        {
            jsonData = new MiniJsonObject(MiniJSON.jsonDecode(data) as Hashtable);

            jsonData = SendActionCardDetails(jsonData, param_cardIndex, param_requiredAmount, param_sender, param_receiverList,param_timeQuantity);
        }
        else
        {
            jsonData = SendActionCardDetails(GetAddActioncardDataJson, param_cardIndex, param_requiredAmount, param_sender, param_receiverList, param_timeQuantity);
        }
        mutableData.Value = jsonData.ToString();
        return TransactionResult.Success(mutableData);
    }


    MiniJsonObject SendActionCardDetails(MiniJsonObject parentData, string cardIndex, string requiredAmount, string sender, List<string> receiver, string timeQuantity)
    {
        MiniJsonObject actioncardDataObj = parentData.GetJsonObject("actioncard_data", true);

        parentData.AddField("cardIndex", cardIndex);
        parentData.AddField("requiredAmount", requiredAmount);
        parentData.AddField("sender", sender);
        MiniJsonArray reciverListObj = new MiniJsonArray();
        // Each receiver becomes an object with an id field, so ["p2","p3"] is sent as
        // [{"id":"p2"},{"id":"p3"}]; an empty list sends an empty array.
        for (int i = 0; i < receiver.Count; i++)
        {
            MiniJsonObject miniJsonObject = new MiniJsonObject();
            miniJsonObject.AddField("id", receiver[i]);
            reciverListObj.Add(miniJsonObject);
        }

        parentData.AddField("receiver", reciverListObj.GetArrayList());
        parentData.AddField("timeQuantity", timeQuantity);
        
        Debug.Log("========================MiniJsonObject SendActionCardDetails >>" + parentData.ToString());
        return parentData;
    }
   
}
