/*
 * Writes one rent payment record to the money_card_update node of the current room.
 * ChangeMoneyCardToFirebase keeps the taker, payer and card IDs in fields, then runs a
 * transaction. The transaction function serializes those fields into a JSON string and stores it
 * in place of whatever was there, so the fields must be set before the transaction starts.
 */
using UnityEngine;
using Firebase.Database;
using System.Collections.Generic;
using LitJson;

public class MoneyCardUpdateFirebase : MonoBehaviour {

    public static MoneyCardUpdateFirebase _instance = null;

    void Awake() {
        _instance = this;
    }

    string _renttaker;
    string _rentpayer;
    List<string> _moneyCards;

    public void ChangeMoneyCardToFirebase(string renttaker, string rentpayer, List<string> moneyCards)
    {
        _renttaker = renttaker;
        _moneyCards = moneyCards;
        _rentpayer = rentpayer;
        Debug.Log("got money card " + _moneyCards.Count);
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("money_card_update");
        reference.RunTransaction(this.ChangeMonetCardTransaction)
              .ContinueWith(task =>
              {
                  if (task.Exception != null)
                  {
                      Debug.Log(task.Exception.ToString());
                      return;
                  }
                  else if (task.IsCompleted)
                  {
                      Debug.Log("--- ChangeMoneyCardToFirebase");
                  }
              });
    }

    /// <summary>
    /// Firebase may call this more than once when the stored value changes under it; the result
    /// does not depend on the stored value, so every run writes the same string.
    /// </summary>
    private TransactionResult ChangeMonetCardTransaction(MutableData mutableData)
    {
        var currentValue = mutableData.Value as string;
        mutableData.Value = SendMoneySendDataDetails().ToString();
        return TransactionResult.Success(mutableData);
    }

    private MiniJsonObject SendMoneySendDataDetails()
    {
        MiniJsonObject serializedDict = new MiniJsonObject();
        serializedDict.AddField("renttaker", _renttaker);
        serializedDict.AddField("rentpayer", _rentpayer);
        MiniJsonArray moneyCardArray = new MiniJsonArray();
        // Card IDs become objects with one id field: ["c4", "c9"] gives [{"id":"c4"},{"id":"c9"}],
        // and an empty list gives an empty array.
        for (int i = 0; i < _moneyCards.Count; i++)
        {
            MiniJsonObject serializedCardDict = new MiniJsonObject();
            serializedCardDict.AddField("id", _moneyCards[i]);
            Debug.Log("adding " + _moneyCards[i]);
            moneyCardArray.Add(serializedCardDict);
        }
        serializedDict.AddField("moneyCards", moneyCardArray.GetArrayList());
        Debug.Log("========================MiniJsonObject SendMoneySendDataDetails >>" + serializedDict.ToString());
        return serializedDict;
    }
}
