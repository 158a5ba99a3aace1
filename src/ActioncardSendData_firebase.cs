/*
 * Keeps the room's actioncardsend_data node holding one rent payment: who takes the rent, the
 * property card ids handed over, another player's name and the id of the local player who pays.
 * AddActioncardSendDataToFirebase resets the node to an empty template.
 * changeActioncardSendDataToFirebase merges a payment into the stored json inside a transaction.
 * The payment reaches the handler through the param_ fields, which the handler's lambda sets again
 * on every run from values captured for that call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using UnityEngine;

/// <summary>
/// Send and receive action card send data
/// </summary>

public class ActioncardSendData_firebase : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to the latest instance, which callers use to reach this component.
    /// </summary>
    public static ActioncardSendData_firebase _instance;
   
    string param_renttaker = string.Empty;
    string param_otherusername = string.Empty;
    /// <summary>
    /// Holds the cards of the transaction that is running; the other param_ fields are set together
    /// with it.
    /// </summary>
    List<int> param_rentpropertycards = new List<int>();
   

    private void Awake()
    {
        _instance = this;
    }


    private void Start()
    {

    }

    public void ActioncardSendDataToFirebase()
    {
        Debug.Log(" ActioncardSendDataToFirebase................ActioncardSendDataToFirebase.............");
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.
           GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("actioncardsend_data");

        // Overwrites whatever the node holds with the template, discarding any previous payment.
        reference.RunTransaction(ActioncardSendDataTransaction)
            .ContinueWith(task => {
                if (task.Exception != null)
                {
                    Debug.Log(" Error................Error.............");
                    Debug.Log(task.Exception.ToString());

                }
                else if (task.IsCompleted)
                {
                    Debug.Log("ActioncardSendDataToFirebase ActioncardSendDataToFirebase ActioncardSendDataToFirebase>>");

                }

            });
    }

    TransactionResult ActioncardSendDataTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;

        MiniJsonObject jsonData = GetAddActioncardSendDataJson;
        mutableData.Value = jsonData.ToString();

        return TransactionResult.Success(mutableData);
    }

    /// <summary>
    /// A new object on each read; whoPayPlayerId is absent here and is only added when a payment is
    /// written.
    /// </summary>
    MiniJsonObject GetAddActioncardSendDataJson
    {
        get
        {
            MiniJsonObject jsonObject = new MiniJsonObject();
            MiniJsonObject miniJsonActioncardSenddata = new MiniJsonObject();
            MiniJsonArray arrayObject = new MiniJsonArray();
            jsonObject.AddField("renttaker", "");
            jsonObject.AddField("rentpropertycards", arrayObject);
            jsonObject.AddField("otherusername", "");


            return jsonObject;
        }
    }

    public void changeActioncardSendDataToFirebase(string renttaker, List<int> rentpropertycards,string otherusername)
    {

        param_renttaker = renttaker;
        param_otherusername = otherusername;
        param_rentpropertycards = rentpropertycards;

        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).
            Child(Globals.myRoomId).Child("actioncardsend_data");

        // Each call sends its own payment: a copy of the cards, set again for every run.
        List<int> cards = new List<int>(rentpropertycards);
        // Firebase can call the handler several times, against a cached value first and then the
        // server's, so the fields are restored before each run.
        reference.RunTransaction(mutableData =>
            {
                param_renttaker = renttaker; param_rentpropertycards = cards; param_otherusername = otherusername;
                return changeActioncardSendDataTransaction(mutableData);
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
    TransactionResult changeActioncardSendDataTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;
        MiniJsonObject jsonData;
       
         // Null means no value is stored or cached yet; the payment then goes into a fresh
         // template.
         if (data != null)
        {
            jsonData = new MiniJsonObject(MiniJSON.jsonDecode(data) as Hashtable);
            jsonData = SendActioncardSendDataDetails(jsonData,param_renttaker,param_rentpropertycards, param_otherusername);          
        }
        else
        {
            jsonData = SendActioncardSendDataDetails(GetAddActioncardSendDataJson, param_renttaker, param_rentpropertycards, param_otherusername);
        }
        mutableData.Value = jsonData.ToString();
        return TransactionResult.Success(mutableData);
    }


    MiniJsonObject SendActioncardSendDataDetails(MiniJsonObject parentData, string renttaker, List<int> rentpropertycards,string otherusername)
    {
        MiniJsonObject actioncardsendObj = parentData.GetJsonObject("actioncardsend_data", true);

        parentData.AddField("renttaker", renttaker);
        MiniJsonArray propertycardsObj = new MiniJsonArray();
        
        // Each card id becomes {"id": n}, so cards [4, 9] are sent as [{"id":4},{"id":9}]; an
        // empty list gives an empty array.
        for (int i = 0; i < rentpropertycards.Count; i++)
        {
            MiniJsonObject miniJsonObject = new MiniJsonObject();
            miniJsonObject.AddField("id", rentpropertycards[i]);
            propertycardsObj.Add(miniJsonObject);
        }
        parentData.AddField("rentpropertycards", propertycardsObj.GetArrayList());
        parentData.AddField("otherusername", otherusername);
        // Read from GameManager when the handler runs, not when the change was requested, so the
        // recorded payer is the local player's MyID at that moment.
        parentData.AddField("whoPayPlayerId", GameManager._instance.MyID);
        Debug.Log("========================MiniJsonObject SendActionCardDetails >>" + parentData.ToString());
        return parentData;
    }
  
}
