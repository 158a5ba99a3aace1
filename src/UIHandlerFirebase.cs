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
		listenActionCards();
		listenLeave();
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
			else if (evt == "all" && (copyList(myHand, handCards(me)) || !handShows(myHand)))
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
		if (gm.playerIdList[x - 1] == gm.MyID && Globals.takeAnNapUserId == gm.MyID)
		{
			// Take a nap (responce_TakeANap): this turn is skipped, passed on without a draw.
			Globals.takeAnNapUserId = string.Empty;
			gm.userTurnChange(true);
		}
		else if (gm.playerIdList[x - 1] == gm.MyID)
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

	#region ACTION CARD RECEIVERS

	void listenActionCards()
	{
		listen("actioncard_data", onActionCardData);
		listen("actioncardsend_data", onActionCardSendData);
		listen("money_card_update", onMoneyCardUpdate);
		listen("ConfiscationPropertyCardDetailsEvent", onConfiscation);
		listen("evforcedealcard", onForceDealCard);
	}

	/// <summary>
	/// A played action card: its response runs on every client, the sender's too; the empty template is skipped.
	/// </summary>
	void onActionCardData(Hashtable data)
	{
		string cardIndex = text(data["cardIndex"]);
		if (cardIndex == string.Empty)
		{
			return;
		}
		string amount = text(data["requiredAmount"]);
		ActionCardsLogicLib._instance.actioncardServerResponse(int.Parse(cardIndex), amount == string.Empty ? 0 : int.Parse(amount), text(data["sender"]), readStrings(data["receiver"]), text(data["timeQuantity"]));
	}

	/// <summary>
	/// Property (or, against MonopolyDeal, land) cards paid to the rent taker; the receivers act only on the taker's client.
	/// </summary>
	void onActionCardSendData(Hashtable data)
	{
		string taker = text(data["renttaker"]);
		if (taker == string.Empty)
		{
			return;
		}
		List<int> cards = readIds(data["rentpropertycards"]);
		if (ActionCardsLogicLib._instance.prevActionCardCat_normal == "MonopolyDeal")
		{
			ActionCardsLogicLib._instance.placeLandCardAutometically(taker, cards);
		}
		else
		{
			ActionCardsLogicLib._instance.placePropertyCardAutometically(taker, cards, text(data["otherusername"]), null, text(data["whoPayPlayerId"]));
		}
	}

	/// <summary>
	/// Money paid to me: into my bank, marked with its payer, valued and published.
	/// </summary>
	void onMoneyCardUpdate(Hashtable data)
	{
		GameManager gm = GameManager._instance;
		if (text(data["renttaker"]) != gm.MyID)
		{
			return;
		}
		string payer = text(data["rentpayer"]);
		List<string> paid = readStrings(data["moneyCards"]);
		moneyCards(seatOf(gm.MyID)).AddRange(paid);
		foreach (string card in paid)
		{
			gm.moneyCardListForMarkerList.Add(int.Parse(gm.convertSplitStrToStr(card, 0)));
			gm.moneyCardPayerIdListForMarker.Add(payer);
		}
		gm.moneyCardValuation();
		PlayerData_firebase._instance.changePlayerDataToFirebase("moneycards");
	}

	/// <summary>
	/// My property cards taken by another seat (or sent back to the deck).
	/// </summary>
	void onConfiscation(Hashtable data)
	{
		if (!isMySeat(data["playerId"] as string))
		{
			return;
		}
		List<string> mine = propertyCards(seatOf(GameManager._instance.MyID));
		foreach (int id in readIds(data["cardIdList"]))
		{
			GameManager._instance.ConfiscateCard(id, mine);
		}
		PlayerData_firebase._instance.changePlayerDataToFirebase("propertycards");
	}

	/// <summary>
	/// The card given to me in a forced deal.
	/// </summary>
	void onForceDealCard(Hashtable data)
	{
		if (isMySeat(data["playerId"] as string))
		{
			ActionCardsLogicLib._instance.addCardsToPropertyPile1(Convert.ToInt32(data["cardId"]), GameManager._instance.MyID);
		}
	}

	/// <summary>
	/// Seat ids come as "Pn" or "PlayerN"; both name my seat by their last character.
	/// </summary>
	bool isMySeat(string id)
	{
		return !string.IsNullOrEmpty(id) && seatOf(id) == seatOf(GameManager._instance.MyID);
	}

	int seatOf(string id)
	{
		return int.Parse(id.Substring(id.Length - 1));
	}

	string text(object value)
	{
		return value == null ? string.Empty : value.ToString();
	}

	/// <summary>
	/// Whether my hand on the table shows these cards: a CardThief or HandExchanger sender changes its own
	/// list before its "all" write, so only the shown cards tell that its hand must be redrawn.
	/// </summary>
	bool handShows(List<int> ids)
	{
		List<int> shown = new List<int>();
		foreach (GameObject card in GameManager._instance.myHandsCards)
		{
			if (card != null)
			{
				shown.Add(card.GetComponent<Cards>().indexId);
			}
		}
		List<int> wanted = new List<int>(ids);
		shown.Sort();
		wanted.Sort();
		return !copyList(wanted, shown);
	}

	#endregion

	#region LEAVE AND ONLINE

	/// <summary>
	/// A seat whose lastseen (ms since the epoch, stamped by the server on each ADDTS of its heartbeat, once a
	/// second) is older than this is offline. The server and the clients read the same clock (UTC).
	/// </summary>
	public static int OFFLINE_AFTER_MS = 5000;

	/// <summary>
	/// Seats in the room's playerleave_data: gone for good.
	/// </summary>
	List<string> leftPlayers = new List<string>();
	bool iAmOffline = false;

	/// <summary>
	/// At game start: the leave list, and my heartbeat (the room's users/&lt;uid&gt;/lastseen) that the others watch.
	/// </summary>
	void listenLeave()
	{
		listen("playerleave_data", onPlayerLeave);
		MatchMaking_firebase._instance.CallServer();
	}

	/// <summary>
	/// Per newly left seat: its pending action card is settled and its cards go back to the deck, its panel is
	/// greyed and can no longer be picked, and the game stops waiting for it. My own seat in the list means the
	/// others went on without me: only the way out (the maximum-waiting message) is left.
	/// </summary>
	void onPlayerLeave(Hashtable data)
	{
		GameManager gm = GameManager._instance;
		foreach (string id in readStrings(data["leaveplayerlist"]))
		{
			if (leftPlayers.IndexOf(id) != -1)
			{
				continue;
			}
			leftPlayers.Add(id);
			Debug.Log("UIHandlerFirebase player left >> " + id);
			if (id == gm.MyID)
			{
				ActionCardsLogicLib._instance.cancelInvokeFortempLeaveUser();
				gm.maximumWaitingTimeMsg.SetActive(true);
				continue;
			}
			string panel = "Player" + id.Substring(id.Length - 1);
			int deckCount = gm.deckCards.Count;
			ActionCardsLogicLib._instance.autoMoveForLeaveUser(panel);
			// autoMoveForLeaveUser gives the cards back only while an action card is pending.
			if (gm.deckCards.Count == deckCount)
			{
				gm.leaveUserUpdate(id);
			}
			ActionCardsLogicLib._instance.cancelAllActionCardActivity();
			for (int i = 0; i < gm.playerArr.Count; i++)
			{
				// As DemoGame.playerForcefullyLeave.
				if (gm.playerArr[i].name == panel)
				{
					blockLeavePlayerRentSelectionPanel.Add(i);
					gm.playerArr[i].GetComponent<PlayerPanel>().disableObj.SetActive(true);
				}
			}
			if (currentOfflinePlayer.IndexOf(id) == -1)
			{
				currentOfflinePlayer.Add(id);
			}
			stopWaitingIfNoneOffline();
		}
	}

	/// <summary>
	/// Watches who is online: each second it reads the room's users and keeps currentOfflinePlayer (the seats
	/// offline or gone). Started by name at game start so that setGameStatus can stop it.
	/// </summary>
	public IEnumerator StartOnlineCheckingLoop()
	{
		while (true)
		{
			yield return new WaitForSecondsRealtime(1f);
			// Ages are taken at the time of asking: the answer may come after a pause of this app.
			long asked = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
			System.Threading.Tasks.Task<DataSnapshot> task = FirebaseDatabase.DefaultInstance.GetReference(DATABASE_NAME).Child(listeningRoomId).Child("users").GetValueAsync();
			while (!task.IsCompleted)
			{
				yield return null;
			}
			string users = task.IsFaulted || task.IsCanceled ? null : task.Result.GetRawJsonValue();
			// Once I am out of the game nobody is waited for here.
			if (users != null && leftPlayers.IndexOf(GameManager._instance.MyID) == -1)
			{
				checkOnline(MiniJSON.jsonDecode(users) as Hashtable, asked);
			}
		}
	}

	/// <summary>
	/// Another seat going offline pauses the game (gamePause) and starts the wait after which the lowest online
	/// seat passes the turn and publishes it as gone (InvokeForDemogame); its return ends the wait. My own seat
	/// going offline starts the away check (InvokeFortempLeaveUser_Leave_popup) until it is back. A seat not
	/// stamped yet is not judged.
	/// </summary>
	void checkOnline(Hashtable users, long now)
	{
		GameManager gm = GameManager._instance;
		List<string> uids = MatchMaking_firebase._instance.playerUIds;
		for (int i = 0; users != null && i < gm.playerIdList.Count && i < uids.Count; i++)
		{
			string id = gm.playerIdList[i];
			Hashtable user = users[uids[i]] as Hashtable;
			if (leftPlayers.IndexOf(id) != -1)
			{
				// A seat that left stays among the offline ones.
				if (id != gm.MyID && currentOfflinePlayer.IndexOf(id) == -1)
				{
					currentOfflinePlayer.Add(id);
				}
				continue;
			}
			if (user == null || user["lastseen"] == null)
			{
				continue;
			}
			bool online = now - Convert.ToInt64(user["lastseen"]) <= OFFLINE_AFTER_MS;
			if (id == gm.MyID)
			{
				mySeatOnline(online);
			}
			else if (!online && currentOfflinePlayer.IndexOf(id) == -1)
			{
				Debug.Log("UIHandlerFirebase offline >> " + id);
				currentOfflinePlayer.Add(id);
				ActionCardsLogicLib._instance.gamePause();
				ActionCardsLogicLib._instance.InvokeForDemogame();
			}
			else if (online && currentOfflinePlayer.IndexOf(id) != -1)
			{
				Debug.Log("UIHandlerFirebase back online >> " + id);
				currentOfflinePlayer.Remove(id);
				stopWaitingIfNoneOffline();
			}
		}
		passTurnOfLeftSeat();
	}

	/// <summary>
	/// The away check hides the maximum-waiting message unless a pause is being measured, so it does not start
	/// while that message shows.
	/// </summary>
	void mySeatOnline(bool online)
	{
		if (!online && !iAmOffline && !GameManager._instance.maximumWaitingTimeMsg.activeSelf)
		{
			Debug.Log("UIHandlerFirebase I am offline");
			iAmOffline = true;
			ActionCardsLogicLib._instance.InvokeFortempLeaveUser_Leave_popup();
		}
		else if (online && iAmOffline)
		{
			iAmOffline = false;
			ActionCardsLogicLib._instance.cancelInvokeFortempLeaveUser();
		}
	}

	/// <summary>
	/// Once every seat waited for came back or left, the game goes on: its clock, its timers, no waiting message.
	/// </summary>
	void stopWaitingIfNoneOffline()
	{
		GameManager gm = GameManager._instance;
		for (int i = 0; i < currentOfflinePlayer.Count; i++)
		{
			if (leftPlayers.IndexOf(currentOfflinePlayer[i]) == -1)
			{
				return;
			}
		}
		if (gm.rejoinWaitingMsg != null)
		{
			ActionCardsLogicLib._instance.restartGame();
			ActionCardsLogicLib._instance.cancelInvokeForDemogame();
			Destroy(gm.rejoinWaitingMsg);
		}
	}

	/// <summary>
	/// A turn that falls to a seat that left is passed on by the lowest seat still playing, once the turn in the
	/// room (lastTurn) is the one counted here (a pass counts the next turn before it writes it).
	/// </summary>
	void passTurnOfLeftSeat()
	{
		GameManager gm = GameManager._instance;
		if (lastTurn < 1 || lastTurn != gm.playerTurnCount || lastTurn > gm.playerIdList.Count || leftPlayers.IndexOf(gm.playerIdList[lastTurn - 1]) == -1)
		{
			return;
		}
		for (int i = 0; i < gm.playerIdList.Count; i++)
		{
			string id = gm.playerIdList[i];
			if (currentOfflinePlayer.IndexOf(id) == -1 && leftPlayers.IndexOf(id) == -1)
			{
				if (id == gm.MyID)
				{
					Debug.Log("UIHandlerFirebase passing the turn of " + gm.playerIdList[lastTurn - 1]);
					gm.userTurnChange(true);
				}
				return;
			}
		}
	}

	#endregion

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
