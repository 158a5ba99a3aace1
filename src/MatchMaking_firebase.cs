/*
 * Joins a room and follows it in the Firebase Realtime Database. Start checks the Firebase
 * dependencies, resolving them first when needed, and then points the editor at the database URL.
 * sendGameRequest sends a MATCH_MAKING message over SocketManager. Its reply gives MaxPlayers and
 * Globals.myRoomId, and a listener then watches that room record. The first snapshot whose started
 * flag is true builds the seat IDs, names and user IDs in GameManager and Globals, lets seat P1
 * raise the shuffle flag and marks the game started. Separately, CallServer runs a send loop
 * carrying the player's lastseen path, one request at a time, until stopCallGameEnd is called.
 */
using Firebase.Database;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MatchMaking_firebase : MonoBehaviour {

    /// <summary>
    /// Set by the first snapshot with started true; later snapshots skip the seat setup, so it runs
    /// once per object.
    /// </summary>
    public bool isGameCreated = false;

    /// <summary>
    /// Root node of the room records; both the room listener and the lastseen path begin with it.
    /// </summary>
    public static string DATABASE_NAME = "rooms1";
    public static string TABLE_NAME = "";
    public static string USER_NAME = "user1";

    /// <summary>
    /// Starts as not available, so only a check in Start can make it Available.
    /// </summary>
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    public static MatchMaking_firebase _instance;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            // Task.ContinueWith without a scheduler can run on a worker thread, so on this path
            // the recheck and InitializeFirebase may run off Unity's main thread.
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    UnityEngine.Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            InitializeFirebase();
        }
    }

    void InitializeFirebase()
    {
        Firebase.FirebaseApp app = Firebase.FirebaseApp.DefaultInstance;
        UnityEngine.Debug.Log("==========================InitializeFirebase========================");
        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(app, Globals.firebaseURL);

    }

    /// <summary>
    /// User IDs in seat order: entry i belongs to playerIdList entry P(i+1), and MyID is the seat
    /// whose user ID equals Globals.uid.
    /// </summary>
    public List<string> playerUIds = new List<string>();

    DatabaseReference roomReference;
    /// <summary>
    /// Kept so OnDestroy can detach the very delegate that was attached.
    /// </summary>
    EventHandler<ValueChangedEventArgs> roomChanged;

    /// <summary>
    /// Subscribes to the whole room record at DATABASE_NAME/myRoomId; requires Globals.myRoomId to
    /// be set first, which getResponce does just before calling this. The room asked before loses
    /// its listener.
    /// </summary>
    void InitFirebaseCallBack()
    {
        Debug.Log("--------------InitFirebaseCallBack >>   " + Globals.myRoomId + "   kkkkk>>");
        // roomReference and roomChanged still hold the previous pair here, which lets the detach
        // find it before both are replaced.
        OnDestroy();
        roomReference = FirebaseDatabase.DefaultInstance
         .GetReference(DATABASE_NAME)
         .Child(Globals.myRoomId);
        roomReference.ValueChanged += roomChanged = (object sender2, ValueChangedEventArgs e2) =>
         {
             if (e2.DatabaseError != null)
             {
                 Debug.LogError(e2.DatabaseError.Message);
                 return;
             }

             // A null value means nothing is stored at this room ID yet or any more; such
             // snapshots are ignored rather than read as a room.
             if (e2.Snapshot.Value == null)
             {
                 return;
             }
             MiniJsonObject mioData = new MiniJsonObject(e2.Snapshot.GetRawJsonValue());
             // A room without a started field counts as not started.
             bool started = mioData.GetField("started", false);
             if (started && !isGameCreated)
             {
                 isGameCreated = true;
                 // The four lists are emptied before the rebuild, so seats from an earlier room do
                 // not remain.
                 GameManager._instance.playerNameList.Clear();
                 Globals.playerNameList_new.Clear();
                 playerUIds.Clear();
                 GameManager._instance.playerIdList.Clear();
                 // Seats are numbered from 1 in the order the room's JSON text lists the users, the
                 // same on every client (a hashtable's own order can differ between runtimes), so
                 // with three users the IDs are P1, P2, P3.
                 int ordering = 1;
                 // MiniJson gives the user values by key, while the LitJson parse of the same raw
                 // JSON is used only for its key order.
                 MiniJsonObject mioUsers = mioData.GetJsonObject("users", true);
                 Hashtable htUsers = mioUsers.GetHashTable;
                 IDictionary usersInOrder = JsonMapper.ToObject(e2.Snapshot.GetRawJsonValue())["users"];
                 
                 Debug.Log("==========++++++++++++++++++========");
                 foreach (string userId in usersInOrder.Keys)
                 {
                     DictionaryEntry userData = new DictionaryEntry(userId, htUsers[userId]);
                     // If Globals.uid is not among the users, MyID keeps whatever value it had.
                     if (userData.Key.ToString() == Globals.uid)
                     {
                         GameManager._instance.MyID = "P" + ordering.ToString();
                         GameManager.MyDuplicateID =  GameManager._instance.MyID;
                         Debug.Log("============<><><><><><><>" + GameManager._instance.MyID);
                     }
                     GameManager._instance.playerIdList.Add("P" + ordering.ToString());
                     playerUIds.Add(userData.Key.ToString());
                     Hashtable htUser = (Hashtable)userData.Value;
                     Debug.Log("+++++++++++++++++++PLAYER_UID>>>" +userData.Key+"    NAME>>" + htUser["name"].ToString());
                     // playerUIDList is not cleared above, so a user ID is added only the first
                     // time it appears.
                     if(GameManager._instance.playerUIDList.IndexOf(userData.Key.ToString()) == -1)
                         GameManager._instance.playerUIDList.Add(userData.Key.ToString());
                     string playerName = htUser["name"].ToString();
                     GameManager._instance.playerNameList.Add(playerName);
                     Globals.playerNameList_new.Add(playerName);
                     ordering++;
                 }

                 // Only the client seated first raises SuffleCardEvent.
                 if (GameManager._instance.MyID == "P1")
                 {
                     GameManager.SuffleCardEvent = true;
                 }
                CreateAllPlayers();
             }
         };
    }

    /// <summary>
    /// The room listener goes with this object.
    /// </summary>
    void OnDestroy()
    {
        if (roomReference != null)
        {
            roomReference.ValueChanged -= roomChanged;
        }
    }

    string sendAccessToken;
    string sendUserId;
    string sendCatId;
    string sendSubCatId;
    string sendRoomId;

    /// <summary>
    /// Read from data.max in the match reply; 0 when the field is missing.
    /// </summary>
    public int MaxPlayers;

    public void sendGameRequest(string accessToken, string userId, string catId, string subCatId, string roomId)
    {
        Debug.Log("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");
        this.sendAccessToken = accessToken;
        this.sendUserId = userId;
        this.sendCatId = catId;
        this.sendSubCatId = subCatId;
        this.sendRoomId = roomId;
        MiniJsonObject send = new MiniJsonObject();
        send.AddField("type", "MATCH_MAKING");
        send.AddField("accessToken", sendAccessToken);
        send.AddField("userId", sendUserId);
        send.AddField("catId", sendCatId);
        send.AddField("subCatId", sendSubCatId);
        send.AddField("roomId", sendRoomId);
        Debug.Log(send.ToString());
        SocketManager.Send(send, getResponce);
    }

    private void getResponce(MiniJsonObject msgObj, bool isError)
    {
        Debug.Log("KKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKK");
        // The loader, its animation and Home's showBar, scheduled 2 seconds later, all start
        // before the error check, so they also happen on an error reply.
        Home._instance.loaderScreen.SetActive(true);
        Home._instance.loaderAnimation.Play("play");
        Home._instance.Invoke("showBar", 2.0f);
        Debug.Log("YYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYY");
        if (isError)
        {
            Debug.Log("error from win: ");
            return;
        }
        else {
            Debug.Log("data guest recieved: " + msgObj.ToString());
            MaxPlayers = msgObj.GetJsonObject("data", true).GetField("max", 0);
            // A reply without roomId yields "0", and the listener below then watches the room at
            // that ID.
            Globals.myRoomId = msgObj.GetJsonObject("data", true).GetField("roomId", "0");
            InitFirebaseCallBack();
            return;
        }
    }

    void sendRoomInfo()
    {
        
    }

    public void CreateAllPlayers()
    {
        // Only the static GameStarted flag is set here.
        GameManager.GameStarted = true;
    }

    /// <summary>
    /// Loop switch shared by every send chain: CallServer sets it, stopCallGameEnd clears it, and
    /// each reply checks it before scheduling the next send.
    /// </summary>
    private bool callingLoop = true;

    public void CallServer()
    {
        callingLoop = true;
        // Each call starts its own chain, so two calls give two chains, and both end when the
        // switch is cleared.
        StartLoopCall();
    }

    private void StartLoopCall()
    {
        // With the default DATABASE_NAME, room "r7" and uid "u1", the path is
        // "rooms1/r7/users/u1/lastseen/".
        string URL = string.Format("{0}/{1}/users/{2}/lastseen/", DATABASE_NAME, Globals.myRoomId, Globals.uid);

        MiniJsonObject send = new MiniJsonObject();
        send.AddField("type", "ADDTS");
        send.AddField("path", URL);

        Debug.Log(send.ToString());
        SocketManager.Send(send, CallGameEnd);
    }

    private void CallGameEnd(MiniJsonObject msgObj, bool isError)
    {
        // An error is only logged; the loop goes on regardless, so a failed send is retried a
        // second later.
        if (isError)
        {
            Debug.Log("error from win: ");
        }
        if (this.callingLoop)
        {
            // On real time: gamePause nearly stops the scaled clock of Invoke, and a waiting player
            // must not look offline to the others meanwhile.
            StartCoroutine(StartLoopCallAfterSecond());
        }
    }

    IEnumerator StartLoopCallAfterSecond()
    {
        yield return new WaitForSecondsRealtime(1f);
        StartLoopCall();
    }

    /// <summary>
    /// A request already sent still gets its reply, and the chain stops there. A wait already under
    /// way still sends once more, and that reply then stops the chain.
    /// </summary>
    public void stopCallGameEnd()
    {
        this.callingLoop = false;
    }
}
