using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using UnityEngine;

/// <summary>
/// Listens to the room's game nodes once the game starts and hands each change to the table:
/// hands, bank and properties of the other seats, the deal, the deck, the turn, the winner, the
/// move log and the profile links.
/// </summary>
public class UIHandlerFirebase : MonoBehaviour
{
	public static UIHandlerFirebase _instance;

	/// <summary>
	/// Root of every game node; the same room root that MatchMaking_firebase listens on.
	/// </summary>
	public static string DATABASE_NAME = "rooms1";

	/// <summary>
	/// Raised by GameManager at game start; the listeners are attached once it is set.
	/// </summary>
	public static bool CALL_FIRE_BASE = false;

	/// <summary>
	/// A turn starts with a draw of two only after more deal/deck events than this were received,
	/// so the first turn of the dealer (who draws while dealing) draws nothing more.
	/// </summary>
	public static int FIRST_SHUFFLE_COUNTER = 0;

	/// <summary>
	/// Count of deal and deck events received in this game.
	/// </summary>
	public int suffleEvtForFirstTime_count = 0;

	public List<string> currentOfflinePlayer = new List<string>();
	public List<int> blockLeavePlayerRentSelectionPanel = new List<int>();

	string listeningRoomId = string.Empty;
	int lastTurn = 0;
	bool isGameOver = false;
	List<DatabaseReference> references = new List<DatabaseReference>();
	List<EventHandler<ValueChangedEventArgs>> handlers = new List<EventHandler<ValueChangedEventArgs>>();

	void Awake()
	{
		_instance = this;
		CALL_FIRE_BASE = false;
	}

	void Update()
	{
		if (CALL_FIRE_BASE && listeningRoomId == string.Empty && Globals.myRoomId != string.Empty && GameManager._instance.MyID != string.Empty)
		{
			listenRoom();
		}
	}

	void OnDestroy()
	{
		for (int i = 0; i < references.Count; i++)
		{
			references[i].ValueChanged -= handlers[i];
		}
		references.Clear();
		handlers.Clear();
	}

	void listenRoom()
	{
		listeningRoomId = Globals.myRoomId;
		Debug.Log("UIHandlerFirebase listening to room " + listeningRoomId + " as " + GameManager._instance.MyID);
		ImageDataSendToFirebase._instance.StartLoopForProfileImageAdd();
		StartCoroutine("StartOnlineCheckingLoop");

		listen("player_data", onPlayerData);
		listen("deck", onDeck);
		listen("currentplayer", onCurrentPlayer);
		listen("game_data", onGameData);
		listen("evtusermovedetail", onUserMoveDetail);
		listen("user_profile_link", onProfileLink);
		listen(LockPlayer_firebase.NODE_NAME, onLockPlayer);
	}

	/// <summary>
	/// Each game node holds one JSON string; the receiver gets it decoded. Events come between
	/// frames, so a change is always handled in a later frame than the write that caused it.
	/// </summary>
	void listen(string node, Action<Hashtable> receiver)
	{
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(DATABASE_NAME).Child(listeningRoomId).Child(node);
		EventHandler<ValueChangedEventArgs> handler = (object sender, ValueChangedEventArgs e) =>
		{
			if (e.DatabaseError != null)
			{
				Debug.LogError(e.DatabaseError.Message);
				return;
			}
			string data = e.Snapshot.Value as string;
			if (data == null || listeningRoomId != Globals.myRoomId)
			{
				return;
			}
			Hashtable table = MiniJSON.jsonDecode(data) as Hashtable;
			if (table == null)
			{
				return;
			}
			Debug.Log("UIHandlerFirebase " + node + " >> " + data);
			receiver(table);
		};
		reference.ValueChanged += handler;
		references.Add(reference);
		handlers.Add(handler);
	}

	#region RECEIVERS

	void onPlayerData(Hashtable data)
	{
		GameManager gm = GameManager._instance;
		string evt = data["cardTypeEvt"] == null ? string.Empty : data["cardTypeEvt"].ToString();
		if (data["gameId"] != null)
		{
			gm.setGameId(data["gameId"].ToString());
		}

		List<int> myHand = null;
		bool valuesChanged = false;
		for (int n = 1; n <= 5; n++)
		{
			Hashtable player = data["player" + n] as Hashtable;
			if (player == null)
			{
				continue;
			}
			List<int> hand = readIds(player["handcards"]);
			if (gm.MyID == "P" + n)
			{
				myHand = hand;
				continue;
			}
			copyList(hand, handCards(n));
			valuesChanged |= copyList(readStrings(player["moneycards"]), moneyCards(n));
			valuesChanged |= copyList(readStrings(player["propertycards"]), propertyCards(n));
		}

		if (myHand != null)
		{
			int me = int.Parse(gm.MyID.Substring(gm.MyID.Length - 1));
			if (!Globals.isNewGame)
			{
				// The deal: my five cards are in the node for the first time.
				if (myHand.Count > 0)
				{
					copyList(myHand, handCards(me));
					valuesChanged = true;
					suffleEvtForFirstTime_count++;
					gm.placedShuffleCards(myHand.ToArray());
				}
			}
			else if (evt == "all" && copyList(myHand, handCards(me)))
			{
				// Another seat rewrote my hand (CardThief, HandExchanger).
				ActionCardsLogicLib._instance.handCardRefreshed();
			}
		}
		// It also closes the open card viewers, so only on the deal and when another seat's bank or
		// properties changed.
		if (valuesChanged)
		{
			gm.updateTotalMoneyPropertyValues();
		}
	}

	void onDeck(Hashtable data)
	{
		ArrayList deck = data["deck"] as ArrayList;
		if (deck == null)
		{
			return;
		}
		GameManager gm = GameManager._instance;
		gm.deckCards.Clear();
		gm.deckCards_name.Clear();
		foreach (object item in deck)
		{
			Hashtable card = item as Hashtable;
			int id = Convert.ToInt32(card["id"]);
			gm.deckCards.Add(id);
			gm.deckCards_name.Add(PrefabRef._instance.totalPrefabCardArr[id]);
		}
		suffleEvtForFirstTime_count++;
	}

	void onCurrentPlayer(Hashtable data)
	{
		if (data["currentplayer"] != null)
		{
			turnChange(Convert.ToInt32(data["currentplayer"]));
		}
	}

	/// <summary>
	/// Start of turn x (1-based seat index) on this client: my timer and draw, or the wait, and the
	/// highlight of the seat whose turn it is. A repeat of the same turn is ignored.
	/// </summary>
	public void turnChange(int x)
	{
		GameManager gm = GameManager._instance;
		if (x == lastTurn || x < 1 || x > gm.playerIdList.Count)
		{
			return;
		}
		lastTurn = x;
		Debug.Log("UIHandlerFirebase turnChange >> " + x);
		gm.playerTurnCount = x;
		if (gm.playerIdList[x - 1] == gm.MyID)
		{
			gm.userGameTimerNew();
		}
		else
		{
			gm.ResetUserTurn();
		}
		for (int i = 0; i < gm.playerArr.Count; i++)
		{
			PlayerPanel panel = gm.playerArr[i].GetComponent<PlayerPanel>();
			if (gm.playerArr[i].name == "Player" + x)
			{
				panel.startUserHighLight();
			}
			else
			{
				panel.cancelHighLightUser();
			}
		}
	}

	void onGameData(Hashtable data)
	{
		string winner = data["winplayer"] == null ? string.Empty : data["winplayer"].ToString();
		if (!isGameOver && winner.Trim().Length > 0)
		{
			isGameOver = true;
			string reason = data["reason"] == null ? "CompletedSets" : data["reason"].ToString();
			GameManager._instance.setGameStatus(winner, reason);
		}
	}

	void onUserMoveDetail(Hashtable data)
	{
		string type = data["type"] == null ? string.Empty : data["type"].ToString();
		if (type == string.Empty)
		{
			return;
		}
		string name = data["name"] == null ? string.Empty : data["name"].ToString();
		string card = data["card"] == null ? string.Empty : data["card"].ToString();
		GameManager._instance.showUserMoves(moveText(name, type, card));
	}

	void onProfileLink(Hashtable data)
	{
		ImageDataSendToFirebase._instance.SetLatestJsonObject(new MiniJsonObject(data));
	}

	void onLockPlayer(Hashtable data)
	{
		Globals.lockPlayerId = data[LockPlayer_firebase.FIELD_NAME] == null ? string.Empty : data[LockPlayer_firebase.FIELD_NAME].ToString();
		Debug.Log("UIHandlerFirebase lockPlayerId >> " + Globals.lockPlayerId);
	}

	#endregion

	/// <summary>
	/// Watches who is online; its work belongs to the player-leave handling. Started by name at game
	/// start so that setGameStatus can stop it.
	/// </summary>
	public IEnumerator StartOnlineCheckingLoop()
	{
		while (true)
		{
			yield return new WaitForSecondsRealtime(1f);
		}
	}

	string moveText(string name, string type, string card)
	{
		bool arabic = Globals.languageChoosen == "Arabic";
		switch (type)
		{
			case "FiveCards":
				return name + (arabic ? " سحب خمس بطاقات" : " drew five cards");
			case "TwoCards":
				return name + (arabic ? " سحب بطاقتين" : " drew two cards");
			case "PlayedToBank":
				return name + (arabic ? " وضع في البنك " : " put in the bank ") + card;
			case "PlayedPropertyCard":
				return name + (arabic ? " لعب أرض " : " played the property ") + card;
			case "PlayedActionCard":
				return name + (arabic ? " لعب " : " played ") + card;
			case "CardRotate":
				return name + (arabic ? " أدار " : " rotated ") + card;
		}
		return name + " " + type + " " + card;
	}

	List<int> readIds(object list)
	{
		List<int> ids = new List<int>();
		if (list is ArrayList)
		{
			foreach (object item in (ArrayList)list)
			{
				ids.Add(Convert.ToInt32(((Hashtable)item)["id"]));
			}
		}
		return ids;
	}

	List<string> readStrings(object list)
	{
		List<string> ids = new List<string>();
		if (list is ArrayList)
		{
			foreach (object item in (ArrayList)list)
			{
				ids.Add(((Hashtable)item)["id"].ToString());
			}
		}
		return ids;
	}

	/// <summary>
	/// Copies in place (GameManager keeps references to these lists); true when the list changed.
	/// </summary>
	bool copyList<T>(List<T> from, List<T> to)
	{
		bool changed = from.Count != to.Count;
		for (int i = 0; !changed && i < from.Count; i++)
		{
			changed = !from[i].Equals(to[i]);
		}
		to.Clear();
		to.AddRange(from);
		return changed;
	}

	List<int> handCards(int seat)
	{
		GameManager gm = GameManager._instance;
		return seat == 1 ? gm.user1 : seat == 2 ? gm.user2 : seat == 3 ? gm.user3 : seat == 4 ? gm.user4 : gm.user5;
	}

	List<string> moneyCards(int seat)
	{
		GameManager gm = GameManager._instance;
		return seat == 1 ? gm.user1_moneyCards : seat == 2 ? gm.user2_moneyCards : seat == 3 ? gm.user3_moneyCards : seat == 4 ? gm.user4_moneyCards : gm.user5_moneyCards;
	}

	List<string> propertyCards(int seat)
	{
		GameManager gm = GameManager._instance;
		return seat == 1 ? gm.user1_propertyCards : seat == 2 ? gm.user2_propertyCards : seat == 3 ? gm.user3_propertyCards : seat == 4 ? gm.user4_propertyCards : gm.user5_propertyCards;
	}
}
