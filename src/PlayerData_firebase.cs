/*
 * Keeps the room's player_data node in step with GameManager's local card lists; the node is a
 * JSON string holding player1 to player5, each with handcards, propertycards and moneycards
 * arrays, plus cardTypeEvt and gameId. Callers queue command names in firebaseCommands. Only the
 * head runs, as a Firebase transaction chosen by changePlayerDataToFirebase2, and its completion
 * on the main thread removes it and starts the next. Several completions queue an all_handcards
 * command as a follow-up, and the all and all_handcards completions take down the waiting popup.
 * Each transaction decodes the stored string, overwrites one kind of list from GameManager, sets
 * cardTypeEvt to that kind and encodes the result again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Extensions;
using UnityEngine;
using LitJson;



public class PlayerData_firebase : MonoBehaviour
{
    public static PlayerData_firebase _instance;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
    }

    /// <summary>
    /// Replaces whatever player_data holds with the blank template; this path does not go through
    /// the command queue, and its completion only logs an exception.
    /// </summary>
    public void AddPlayerDataToFirebase()
    {
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("player_data");
        reference.RunTransaction(this.AddPlayerDataTransaction)
                  .ContinueWith(task =>
                  {
                      if (task.Exception != null)
                      {
                          Debug.Log(task.Exception.ToString());
                          return;
                      }
                      else if (task.IsCompleted)
                      {
                      }
                  });

    }

    private TransactionResult AddPlayerDataTransaction(MutableData mutableData)
    {
        var currentValue = mutableData.Value as string;
        MiniJsonObject mioJson = GetPlayerDataJson;
        mutableData.Value = mioJson.ToString();
        return TransactionResult.Success(mutableData);
    }

    /// <summary>
    /// Set by the overload taking an Action. The next handcards completion calls and clears it, or
    /// else an all_handcards completion that leaves the queue empty does. A second call before then
    /// replaces it.
    /// </summary>
    Action handCardCallback;

    /// <summary>
    /// Works like handCardCallback, but for propertycards completions; both call sites pass 1.
    /// </summary>
    Action<int> propertyCardCallback;

    /// <summary>
    /// Command queue: entry 0 is the command in flight, and a new entry starts at once only when it
    /// is the sole entry; otherwise the completion of the one ahead starts it. Example: with
    /// handcards in flight, adding moneycards gives two entries, so moneycards waits.
    /// </summary>
    List<string> firebaseCommands = new List<string>();

    /// <summary>
    /// Queues value with a callback and starts it if the queue was empty; see handCardCallback for
    /// when the callback runs.
    /// </summary>
    public void changePlayerDataToFirebase(string value, Action callBack)
    {
        handCardCallback = callBack;
        firebaseCommands.Add(value);
        Debug.Log("------------ " + GameManager._instance.MyID);
        for (int i = 0; i < firebaseCommands.Count; i++)
        {
            Debug.Log("--- currnt commands are " + firebaseCommands[i]);
        }
        if (firebaseCommands.Count == 1) {
            changePlayerDataToFirebase2(firebaseCommands[0]);
        }
    }

    /// <summary>
    /// Works like the handcards overload, with the callback kept for the propertycards path.
    /// </summary>
    public void changePropertyDataToFirebaseWithCallback(string value, Action<int> callBack)
    {
        propertyCardCallback = callBack;
        firebaseCommands.Add(value);
        Debug.Log("------------ " + GameManager._instance.MyID);
        for (int i = 0; i < firebaseCommands.Count; i++)
        {
            Debug.Log("--- currnt commands are " + firebaseCommands[i]);
        }
        if (firebaseCommands.Count == 1)
        {
            changePlayerDataToFirebase2(firebaseCommands[0]);
        }
    }

    public void changePlayerDataToFirebase(string value) {
        GameManager._instance.loaderObj.SetActive(true);
        // The popup goes under loaderObj, which is how the all and all_handcards completions find
        // and destroy it.
        GameObject waitingPopup = Instantiate(Resources.Load("myprefab/popup/Waiting")) as GameObject;
        waitingPopup.transform.SetParent(GameManager._instance.loaderObj.transform);
        // SetParent keeps the world position by default, so the local position and scale are reset
        // to place the popup at the loader's origin at unit scale.
        waitingPopup.transform.localPosition = new Vector3(0, 0, 0);
        waitingPopup.transform.localScale = new Vector3(1, 1, 1);
        firebaseCommands.Add(value);
        Debug.Log("------------ " + GameManager._instance.MyID);
        for (int i = 0; i < firebaseCommands.Count; i++)
        {
            Debug.Log("--- currnt commands are " + firebaseCommands[i]);
        }
        if (firebaseCommands.Count == 1)
        {
            changePlayerDataToFirebase2(firebaseCommands[0]);
        }
    }

    /// <summary>
    /// value must be the head of the queue, because every completion below removes entry 0. A name
    /// other than the five handled starts no transaction and stays at the head, so every command
    /// behind it waits.
    /// </summary>
    public void changePlayerDataToFirebase2(string value) {
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).Child(Globals.myRoomId).Child("player_data");
        if (value == "all")
        {
            // This writes all the data, so the queue is cleared; the command itself stays at its
            // head, for the completion below to remove.
            firebaseCommands.Clear();
            firebaseCommands.Add(value);
            // ContinueWithOnMainThread runs the completion on Unity's main thread, where the popup
            // and loader may be touched.
            reference.RunTransaction(this.ChangePlayerAllCardDataTransaction)
                  .ContinueWithOnMainThread(task =>
                  {
                      if (task.Exception != null)
                      {
                          Debug.Log(task.Exception.ToString());
                      }
                      else if (task.IsCompleted)
                      {
                          Debug.Log("--- all card complete BIG BIG BIG 000000000000000000");
                          Debug.Log("childCount ============>>" + GameManager._instance.loaderObj.transform.childCount);
                          // Only the first popup under the loader is destroyed here, and only when
                          // the transaction succeeded; on an exception the loader stays shown.
                          if (GameManager._instance.loaderObj.transform.childCount > 0) {
                              GameObject waitingPopup = GameManager._instance.loaderObj.transform.GetChild(0).gameObject;
                              Destroy(waitingPopup);
                          }
                          Resources.UnloadUnusedAssets();
                          GameManager._instance.loaderObj.SetActive(false);
                      }
                      // Removal runs after success and failure alike, so a failed write does not
                      // hold up the queue.
                      firebaseCommands.RemoveAt(0);
                      if (firebaseCommands.Count > 0) {
                          changePlayerDataToFirebase2(firebaseCommands[0]);
                      }
                  });
        }
        else if (value == "handcards") {
            // Writes only the hand cards of this client's own seat, MyID.
            reference.RunTransaction(this.ChangePlayerHandCardDataTransaction)
                  .ContinueWithOnMainThread(task =>
                  {
                      if (task.Exception != null)
                      {
                          Debug.Log(task.Exception.ToString());
                      }
                      else if (task.IsCompleted)
                      {
                          Debug.Log("--- handcards complete");
                      }
                      // Removed before the callback runs, so the callback sees the queue without
                      // this command.
                      firebaseCommands.RemoveAt(0);
                      if (handCardCallback != null)
                      {
                          Debug.Log("--- handCardCallback calling after handcard");
                          // The queue goes on first, so that a command the callback queues starts once, by itself.
                          if (firebaseCommands.Count > 0)
                          {
                              changePlayerDataToFirebase2(firebaseCommands[0]);
                          }
                          handCardCallback();
                          handCardCallback = null;
                      }
                      else if (firebaseCommands.Count > 0)
                      {

                          changePlayerDataToFirebase2(firebaseCommands[0]);
                      }else{
                          // With no callback and nothing waiting, the queue is empty here, so the
                          // added all_handcards becomes the head and starts at once.
                          firebaseCommands.Add("all_handcards");
                          changePlayerDataToFirebase2(firebaseCommands[0]);
                      }
                  });
        }
        else if (value == "moneycards") {
            // Writes only this client's money cards.
            reference.RunTransaction(this.ChangePlayerMoneyCardDataTransaction)
                  .ContinueWithOnMainThread(task =>
                  {
                      if (task.Exception != null)
                      {
                          Debug.Log(task.Exception.ToString());
                      }
                      else if (task.IsCompleted)
                      {
                          Debug.Log("--- moneycards complete");
                      }
                      // As in the other branches, removal comes first so that entry 0 is the next
                      // command.
                      firebaseCommands.RemoveAt(0);
                      if (firebaseCommands.Count > 0)
                      {
                          changePlayerDataToFirebase2(firebaseCommands[0]);
                      }else if(Globals.canResetLockPlayer){
                          Globals.canResetLockPlayer = false;
                          LockPlayer_firebase._instance.setLockPlayerIdToFirebase("");
                      }
                      // Queued after every moneycards completion, behind any command already waiting.
                      firebaseCommands.Add("all_handcards");
                      // Example: with [moneycards, handcards], removal leaves handcards, which
                      // starts above; adding all_handcards then gives two entries, so it waits
                      // behind handcards. With nothing waiting, all_handcards is the only entry
                      // and starts here.
                      if (firebaseCommands.Count == 1)
                      {
                          changePlayerDataToFirebase2(firebaseCommands[0]);
                      }
                  });
        }
        else if (value == "propertycards")
        {
            // Writes only this client's property cards.
            reference.RunTransaction(this.ChangePlayerPropertyCardDataTransaction)
                  .ContinueWithOnMainThread(task =>
                  {
                      if (task.Exception != null)
                      {
                          Debug.Log(task.Exception.ToString());
                      }
                      else if (task.IsCompleted)
                      {
                          Debug.Log("--- propertycards complete");
                      }
                      firebaseCommands.RemoveAt(0);
                      if (propertyCardCallback != null)
                      {
                          Debug.Log("--- propertyCardCallback calling after property");
                          // The queue goes on first, so that a command the callback queues starts once, by itself.
                          if (firebaseCommands.Count > 0)
                          {
                              changePlayerDataToFirebase2(firebaseCommands[0]);
                          }
                          propertyCardCallback(1);
                          propertyCardCallback = null;
                      }
                      else if (firebaseCommands.Count > 0)
                      {

                          changePlayerDataToFirebase2(firebaseCommands[0]);
                      }
                      else{
                          // This branch is reached only with no callback and an empty queue; the
                          // lock is reset once, and an all_handcards command starts as the sole
                          // entry.
                          if(Globals.canResetLockPlayer){
                              Globals.canResetLockPlayer = false;
                              LockPlayer_firebase._instance.setLockPlayerIdToFirebase("");
                          }
                          firebaseCommands.Add("all_handcards");
                          changePlayerDataToFirebase2(firebaseCommands[0]);
                      }
                  });
        }
        else if (value == "all_handcards") {
            // Rewrites this client's hand cards and tags the record all_handcards; when
            // player_data is empty the transaction aborts and writes nothing.
            reference.RunTransaction(this.ChangeAllButOnlyHandCardDataTransaction)
                      .ContinueWithOnMainThread(task =>
                      {
                          if (task.Exception != null)
                          {
                              Debug.Log(task.Exception.ToString());
                          }
                          else if (task.IsCompleted)
                          {
                              Debug.Log("--- all_handcards complete");
                              Debug.Log("childCount ============>>"+GameManager._instance.loaderObj.transform.childCount);
                              if (GameManager._instance.loaderObj.transform.childCount > 0) {
                                  // Destroy takes effect at the end of the frame, so childCount
                                  // stays the same during the loop and every popup under the
                                  // loader is reached.
                                  for (int j=0; j< GameManager._instance.loaderObj.transform.childCount; j++){
                                      GameObject waitingPopup = GameManager._instance.loaderObj.transform.GetChild(j).gameObject;
                                      Destroy(waitingPopup);
                                  }
                              }
                              GameManager._instance.loaderObj.SetActive(false);
                              Resources.UnloadUnusedAssets();
                          }
                          // Here too removal runs whether or not the write succeeded.
                          firebaseCommands.RemoveAt(0);
                          if (firebaseCommands.Count > 0)
                          {
                              changePlayerDataToFirebase2(firebaseCommands[0]);
                          }
                          else
                          {

                              // The callbacks run only when this completion leaves the queue
                              // empty; with both set, the hand card callback runs first.
                              if (handCardCallback != null)
                              {
                                  Debug.Log("--- handCardCallback calling after all handcard");
                                  handCardCallback();
                                  firebaseCommands.Clear();
                                  handCardCallback = null;
                              }
                              if (propertyCardCallback != null)
                              {
                                  Debug.Log("--- propertyCardCallback calling after all handcard");
                                  propertyCardCallback(1);
                                  firebaseCommands.Clear();
                                  propertyCardCallback = null;
                              } 
                          }
                      });
        }
    }

    /// <summary>
    /// Firebase may rerun a transaction function with a newer stored value, so each run builds its
    /// result from mutableData alone. A stored string has the hand cards of all five seats
    /// rewritten from the local lists; an empty node gets the blank template, which carries no
    /// cards.
    /// </summary>
    private TransactionResult ChangePlayerAllCardDataTransaction(MutableData mutableData)
    {
        var currentValue = mutableData.Value as string;

        MiniJsonObject mioJson;
        if (currentValue != null)
        {
            mioJson = new MiniJsonObject(MiniJSON.jsonDecode(currentValue) as Hashtable);
            mioJson = UpdatePlayerData(mioJson);
        }
        else
        {
            mioJson = GetPlayerDataJson;
        }
        mutableData.Value = mioJson.ToString();
        return TransactionResult.Success(mutableData);
    }

    /// <summary>
    /// Only MyID's hand cards change; an empty node gets the blank template instead, so that first
    /// write carries no cards.
    /// </summary>
    private TransactionResult ChangePlayerHandCardDataTransaction(MutableData mutableData)
    {
        var currentValue = mutableData.Value as string;
        
        MiniJsonObject mioJson;
        if (currentValue != null)
        {
            mioJson = new MiniJsonObject(MiniJSON.jsonDecode(currentValue) as Hashtable);
            mioJson = handCardsUpdate(GameManager._instance.MyID, mioJson);
        }
        else
        {
            mioJson = GetPlayerDataJson;
        }
        mutableData.Value = mioJson.ToString();
        return TransactionResult.Success(mutableData);
    }

    private TransactionResult ChangeAllButOnlyHandCardDataTransaction(MutableData mutableData)
    {
        var currentValue = mutableData.Value as string;
        
        MiniJsonObject mioJson;
        if (currentValue != null)
        {
            mioJson = new MiniJsonObject(MiniJSON.jsonDecode(currentValue) as Hashtable);
            mioJson = handCardsUpdate(GameManager._instance.MyID, mioJson);
            mioJson.AddField("cardTypeEvt", "all_handcards");
        }
        else
        {
            // Unlike the other transactions, this one leaves an empty node empty.
            return TransactionResult.Abort();
        }
        mutableData.Value = mioJson.ToString();
        return TransactionResult.Success(mutableData);
    }

    /// <summary>
    /// Follows the same pattern as the hand card transaction, for MyID's money cards.
    /// </summary>
    private TransactionResult ChangePlayerMoneyCardDataTransaction(MutableData mutableData)
    {
        var currentValue = mutableData.Value as string;

        MiniJsonObject mioJson;
        if (currentValue != null)
        {
            mioJson = new MiniJsonObject(MiniJSON.jsonDecode(currentValue) as Hashtable);
            mioJson = moneyCardsUpdate(GameManager._instance.MyID, mioJson);
        }
        else
        {
            mioJson = GetPlayerDataJson;
        }
        mutableData.Value = mioJson.ToString();
        return TransactionResult.Success(mutableData);
    }

    /// <summary>
    /// Follows the same pattern, for MyID's property cards.
    /// </summary>
    private TransactionResult ChangePlayerPropertyCardDataTransaction(MutableData mutableData)
    {
        var currentValue = mutableData.Value as string;

        MiniJsonObject mioJson;
        if (currentValue != null)
        {
            mioJson = new MiniJsonObject(MiniJSON.jsonDecode(currentValue) as Hashtable);
            mioJson = propertyCardsUpdate(GameManager._instance.MyID, mioJson);
        }
        else
        {
            mioJson = GetPlayerDataJson;
        }
        mutableData.Value = mioJson.ToString();
        return TransactionResult.Success(mutableData);
    }

    /// <summary>
    /// Each of seats P1 to P5 goes through handCardsUpdate, which sets cardTypeEvt to handcards
    /// every time; setting it to all after the loop gives the record its final tag.
    /// </summary>
    private MiniJsonObject UpdatePlayerData(MiniJsonObject parent)
    {
        for (int i = 1; i<6 ; i++)
        {
            string player = "P"+i;
            parent = handCardsUpdate(player, parent);
        }
        parent.AddField("cardTypeEvt", "all");
        // gameId comes from Globals.currentGameId at the time the transaction runs.
        parent.AddField("gameId", Globals.currentGameId);
        return parent;
    }

    /// <summary>
    /// P1 to P5 map to the keys player1 to player5 and to GameManager's user1 to user5 lists. Any
    /// other ID, such as an unset MyID, changes no seat but still sets cardTypeEvt and gameId.
    /// </summary>
    private MiniJsonObject handCardsUpdate(string player, MiniJsonObject parent)
    {
        List<int> currentCards = new List<int>();

        if (player == "P1")
        {
            parent = UpdateUserHandCardByUser("player1", GameManager._instance.user1, parent);
        }
        else if (player == "P2")
        {
            parent = UpdateUserHandCardByUser("player2", GameManager._instance.user2, parent);
        }
        else if (player == "P3")
        {
            parent = UpdateUserHandCardByUser("player3", GameManager._instance.user3, parent);
        }
        else if (player == "P4")
        {
            parent = UpdateUserHandCardByUser("player4", GameManager._instance.user4, parent);
        }
        else if (player == "P5")
        {
            parent = UpdateUserHandCardByUser("player5", GameManager._instance.user5, parent);
        }
        parent.AddField("cardTypeEvt", "handcards");
        parent.AddField("gameId", Globals.currentGameId);
        return parent;
    }

    private MiniJsonObject UpdateUserHandCardByUser(string user, List<int> cardList, MiniJsonObject parentData)
    {
        // The stored list is emptied and refilled, so it ends up equal to the local list: hand
        // cards [12, 40] become [{"id":12},{"id":40}], and an empty local list leaves an empty
        // array.
        MiniJsonObject mio = parentData.GetJsonObject(user, true);
        MiniJsonArray mioArray = mio.GetJsonArray("handcards", true);
        mioArray.GetArrayList().Clear();
        for (int i = 0; i < cardList.Count; i++)
        {
            MiniJsonObject mio2 = new MiniJsonObject();
            mio2.AddField("id", cardList[i]);
            mioArray.Add(mio2);
        }
        // The rebuilt array and seat object are put back with AddField, replacing the entries
        // under those keys.
        mio.AddField("handcards", mioArray.GetArrayList());
        parentData.AddField(user, mio.GetHashTable);
        return parentData;
    }

    /// <summary>
    /// The stored _currentPlayer value is read into the field of the same name, falling back to
    /// player when it is missing or only whitespace; it is not written back. cardTypeEvt becomes
    /// moneycards and gameId keeps its stored value.
    /// </summary>
    private MiniJsonObject moneyCardsUpdate(string player, MiniJsonObject parent)
    {
        _currentPlayer = parent.GetField("_currentPlayer", "");
        if(_currentPlayer.Trim().Length == 0){
            _currentPlayer = player;
        }
        
        
        if (player == "P1")
        {
            parent = UpdateUserMoneyCardByUser("player1", GameManager._instance.user1_moneyCards, parent);
        }
        else if (player == "P2")
        {
            parent = UpdateUserMoneyCardByUser("player2", GameManager._instance.user2_moneyCards, parent);
        }
        else if (player == "P3")
        {
            parent = UpdateUserMoneyCardByUser("player3", GameManager._instance.user3_moneyCards, parent);
        }
        else if (player == "P4")
        {
            parent = UpdateUserMoneyCardByUser("player4", GameManager._instance.user4_moneyCards, parent);
        }
        else if (player == "P5")
        {
            parent = UpdateUserMoneyCardByUser("player5", GameManager._instance.user5_moneyCards, parent);
        }
        parent.AddField("cardTypeEvt", "moneycards");
        return parent;
    }

    /// <summary>
    /// Uses the same rebuild as for hand cards, with string IDs under moneycards.
    /// </summary>
    private MiniJsonObject UpdateUserMoneyCardByUser(string user, List<string> cardList, MiniJsonObject parentData)
    {
        MiniJsonObject mio = parentData.GetJsonObject(user, true);
        

        MiniJsonArray mioArray = mio.GetJsonArray("moneycards", true);
        mioArray.GetArrayList().Clear();
        for (int i = 0; i < cardList.Count; i++)
        {
            MiniJsonObject mio2 = new MiniJsonObject();
            mio2.AddField("id", cardList[i]);
            mioArray.Add(mio2);
        }

        mio.AddField("moneycards", mioArray.GetArrayList());
        parentData.AddField(user, mio.GetHashTable);
        return parentData;
    }

    /// <summary>
    /// Maps seats as handCardsUpdate does, over the property card lists; gameId keeps its stored
    /// value.
    /// </summary>
    private MiniJsonObject propertyCardsUpdate(string player, MiniJsonObject parent)
    {
        if (player == "P1")
        {
            parent = UpdateUserPropertyCardByUser("player1", GameManager._instance.user1_propertyCards, parent);
        }
        else if (player == "P2")
        {
            parent = UpdateUserPropertyCardByUser("player2", GameManager._instance.user2_propertyCards, parent);
        }
        else if (player == "P3")
        {
            parent = UpdateUserPropertyCardByUser("player3", GameManager._instance.user3_propertyCards, parent);
        }
        else if (player == "P4")
        {
            parent = UpdateUserPropertyCardByUser("player4", GameManager._instance.user4_propertyCards, parent);
        }
        else if (player == "P5")
        {
            parent = UpdateUserPropertyCardByUser("player5", GameManager._instance.user5_propertyCards, parent);
        }
        parent.AddField("cardTypeEvt", "propertycards");
        return parent;
    }

    /// <summary>
    /// Uses the same rebuild as for hand cards, with string IDs under propertycards; the lists are
    /// also logged.
    /// </summary>
    private MiniJsonObject UpdateUserPropertyCardByUser(string user, List<string> cardList, MiniJsonObject parentData)
    {
        MiniJsonObject mio = parentData.GetJsonObject(user, true);


        MiniJsonArray mioArray = mio.GetJsonArray("propertycards", true);
        mioArray.GetArrayList().Clear();
        
        for (int i = 0; i < cardList.Count; i++)
        {
            MiniJsonObject mio2 = new MiniJsonObject();
            mio2.AddField("id", cardList[i]);
            mioArray.Add(mio2);
        }

        mio.AddField("propertycards", mioArray.GetArrayList());
        parentData.AddField(user, mio.GetHashTable);

        for (int i = 0; i < cardList.Count; i++)
        {
            Debug.Log("--- users property card list " + cardList[i]);
        }

        Debug.Log("Kukri kukri kukri >>>>>>>>" + parentData.ToString());
        return parentData;
    }

    /// <summary>
    /// Filled by moneyCardsUpdate from the stored record.
    /// </summary>
    string _currentPlayer = "";

    /// <summary>
    /// Builds a fresh blank record on each read: player1 to player5, each with empty handcards,
    /// propertycards and moneycards arrays, and an empty cardTypeEvt, with no gameId.
    /// </summary>
    private MiniJsonObject GetPlayerDataJson {
        get {
            MiniJsonObject dataJSON = new MiniJsonObject();


            MiniJsonObject playerJSON = new MiniJsonObject();
            MiniJsonObject player1Json = new MiniJsonObject();

            MiniJsonArray handcardsArray = new MiniJsonArray();
            MiniJsonArray propertycardsArray = new MiniJsonArray();
            MiniJsonArray moneycardsArray = new MiniJsonArray();

            // Each seat gets its own new arrays, so no two seats share a list.
            player1Json.AddField("handcards", handcardsArray);
            player1Json.AddField("propertycards", propertycardsArray);
            player1Json.AddField("moneycards", moneycardsArray);

            dataJSON.AddField("player1", player1Json);


            MiniJsonObject player2Json = new MiniJsonObject();

            MiniJsonArray handcardsArray_2 = new MiniJsonArray();
            MiniJsonArray propertycardsArray_2 = new MiniJsonArray();
            MiniJsonArray moneycardsArray_2 = new MiniJsonArray();

            player2Json.AddField("handcards", handcardsArray_2);
            player2Json.AddField("propertycards", propertycardsArray_2);
            player2Json.AddField("moneycards", moneycardsArray_2);

            dataJSON.AddField("player2", player2Json);

            MiniJsonObject player3Json = new MiniJsonObject();
            MiniJsonArray handcardsArray_3 = new MiniJsonArray();
            MiniJsonArray propertycardsArray_3 = new MiniJsonArray();
            MiniJsonArray moneycardsArray_3 = new MiniJsonArray();

            player3Json.AddField("handcards", handcardsArray_3);
            player3Json.AddField("propertycards", propertycardsArray_3);
            player3Json.AddField("moneycards", moneycardsArray_3);
            dataJSON.AddField("player3", player3Json);

            MiniJsonObject player4Json = new MiniJsonObject();
            MiniJsonArray handcardsArray_4 = new MiniJsonArray();
            MiniJsonArray propertycardsArray_4 = new MiniJsonArray();
            MiniJsonArray moneycardsArray_4 = new MiniJsonArray();

            player4Json.AddField("handcards", handcardsArray_4);
            player4Json.AddField("propertycards", propertycardsArray_4);
            player4Json.AddField("moneycards", moneycardsArray_4);

            dataJSON.AddField("player4", player4Json);

            MiniJsonObject player5Json = new MiniJsonObject();


            MiniJsonArray handcardsArray_5 = new MiniJsonArray();
            MiniJsonArray propertycardsArray_5 = new MiniJsonArray();
            MiniJsonArray moneycardsArray_5 = new MiniJsonArray();

            player5Json.AddField("handcards", handcardsArray_5);
            player5Json.AddField("propertycards", propertycardsArray_5);
            player5Json.AddField("moneycards", moneycardsArray_5);

            dataJSON.AddField("player5", player5Json);

            dataJSON.AddField("cardTypeEvt", "");
            return dataJSON;
        }
    }

}
