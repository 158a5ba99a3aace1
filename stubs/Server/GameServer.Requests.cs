// Stand-in for the game's own server: the requests of reference/protocol.md section 1, over in-memory accounts, rooms and games.
using System.Globalization;
using System.Text.Json.Nodes;

public static partial class GameServer
{
	const int StartCoins = 1000;
	/// <summary>The free-coin interval (the client's Globals.totalPickupInterval, 3600 s), in ms.</summary>
	const long PickupIntervalMs = 3600L * 1000;
	/// <summary>The store's offer in percent ("--offer"; 0: none) and the gift each account gets once ("--gift"; 0: none).</summary>
	public static int OfferPercent, GiftCoins;
	/// <summary>XP to go from level n to n + 1 (the client's Globals.RequiredXpForLevelChange).</summary>
	static readonly int[] LevelXp = { 0, 3, 4, 6, 8, 12, 16, 23, 32, 44, 62, 87, 121, 170, 238, 333, 467, 653, 915, 1281, 1793,
		2510, 3514, 4920, 6888, 9643, 13500, 18899, 26459, 37043, 51860, 72604, 101646, 142304, 199226, 278917, 390483, 546677,
		765347, 1071486, 1500081, 2100113, 2940158, 4116222, 5762710, 8067794, 11294912, 15812877, 22138028, 30993239 };
	const string RoomsRoot = "rooms1";
	/// <summary>The tables of the client's own Assets/Resources/GameData.json: "catId/subCatId" → fee, reward, win XP, loss XP.</summary>
	static readonly Dictionary<string, int[]> tables = LoadTables();

	sealed class Account
	{
		public string Uid, Kind, Name, Token, FacebookId, Email, Password, ProfilePic = "", RoomId;
		public int Coins = StartCoins;
		public int Level = 1;
		/// <summary>XP gained within the current level.</summary>
		public int Xp;
		/// <summary>Time of the last free-coin claim (ms since the epoch); -1: never, so the timer is full.</summary>
		public long LastPickup = -1;
		public bool GiftTaken;
		/// <summary>catId → {played, won}.</summary>
		public Dictionary<string, int[]> Stats = new Dictionary<string, int[]>();
	}

	sealed class Room { public string Id, Key; public int Max; public List<string> Uids = new List<string>(); }
	/// <summary>Players: the uids in seat order (P1 first). Table: the row of <see cref="tables"/>.</summary>
	sealed class Game { public string Id, CatId, SubCatId, Winner, RoomId; public List<string> Players; public int[] Table; }

	static readonly object gate = new object();
	static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
	/// <summary>The room now filling for each table ("catId/subCatId").</summary>
	static readonly Dictionary<string, Room> waitingRooms = new Dictionary<string, Room>();
	static readonly Dictionary<string, Game> games = new Dictionary<string, Game>();
	static int lastUid = 1000, lastRoom, lastGame;

	// ---- accounts ----

	static Account NewAccount(string kind, string name)
	{
		Account a = new Account { Uid = (++lastUid).ToString(CultureInfo.InvariantCulture), Kind = kind, Name = name };
		accounts[a.Uid] = a;
		return a;
	}

	/// <summary>The account of the request's userId when its accessToken is the current one; otherwise the refusal.</summary>
	static Account Authorize(JsonObject request, out JsonObject refusal)
	{
		refusal = null;
		if (!accounts.TryGetValue(Text(request, "userId"), out Account a))
			refusal = Refuse("Unknown user.");
		else if (Text(request, "accessToken") != a.Token)
			refusal = Stale();
		return refusal == null ? a : null;
	}

	static void NewToken(Account a)
	{
		a.Token = Guid.NewGuid().ToString("N");
		SaveEmailRecord(a);
	}

	/// <summary>users/&lt;uid&gt; in the database, which the client reads after an email sign-in.</summary>
	static void SaveEmailRecord(Account a)
	{
		if (a.Kind != "email")
			return;
		FirebaseStore.Set("users/" + a.Uid, new Dictionary<string, object>
		{
			["name"] = a.Name, ["accessToken"] = a.Token, ["coin"] = (long)a.Coins,
			["label"] = Str(a.Level), ["xp"] = Str(a.Xp), ["userId"] = a.Uid,
		});
	}

	static JsonObject LoginData(Account a)
	{
		return new JsonObject
		{
			["userId"] = a.Uid, ["name"] = a.Name, ["accessToken"] = a.Token, ["coin"] = a.Coins,
			["label"] = Str(a.Level), ["xp"] = Str(a.Xp), ["profilePic"] = a.ProfilePic,
		};
	}

	static void AddXp(Account a, int xp)
	{
		a.Xp += xp;
		while (a.Level < LevelXp.Length && a.Xp >= LevelXp[a.Level])
			a.Xp -= LevelXp[a.Level++];
	}

	/// <summary>Each mode is [catId, rows], each row [subCatId, fee, reward, sets, win XP, loss XP].</summary>
	static Dictionary<string, int[]> LoadTables()
	{
		Dictionary<string, int[]> rows = new Dictionary<string, int[]>();
		JsonObject modes = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameData.json"))).AsObject();
		foreach (KeyValuePair<string, JsonNode> mode in modes)
			foreach (JsonNode row in mode.Value[1].AsArray())
				rows[mode.Value[0] + "/" + row[0]] = new[] { row[1], row[2], row[4], row[5] }
					.Select(n => int.Parse(n.ToString(), CultureInfo.InvariantCulture)).ToArray();
		return rows;
	}

	static string Str(int n)
	{
		return n.ToString(CultureInfo.InvariantCulture);
	}

	// guestId (sent by both registrations) is not used: a new account starts afresh.
	static JsonObject GuestLogin(JsonObject request)
	{
		Account a = NewAccount("guest", "GUEST");
		NewToken(a);
		return Done(LoginData(a));
	}

	static JsonObject FacebookLogin(JsonObject request)
	{
		string facebookId = Text(request, "facebookId");
		if (facebookId == "")
			return Refuse("Facebook sign-in failed.");
		Account a = accounts.Values.FirstOrDefault(x => x.FacebookId == facebookId);
		if (a == null)
		{
			a = NewAccount("fb", "");
			a.FacebookId = facebookId;
		}
		if (Text(request, "name") != "")
			a.Name = Text(request, "name");
		a.Email = Text(request, "email");
		a.ProfilePic = Text(request, "facebook_image");
		NewToken(a);
		return Done(LoginData(a));
	}

	static JsonObject EmailSignUp(JsonObject request)
	{
		string name = Text(request, "name").Trim(), email = Text(request, "email").Trim(), password = Text(request, "password");
		if (name == "" || email == "" || password == "")
			return Refuse("Name, email and password are required.");
		if (accounts.Values.Any(x => x.Kind == "email" && string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase)))
			return Refuse("This email is already registered.");
		Account a = NewAccount("email", name);
		a.Email = email;
		a.Password = password;
		FirebaseStore.CreateUser(a.Uid, email, password, name);
		NewToken(a);
		return Done(new JsonObject { ["userId"] = a.Uid });
	}

	static JsonObject UserDetails(JsonObject request)
	{
		Account a = Authorize(request, out JsonObject refusal);
		if (a == null)
			return refusal;
		JsonObject data = LoginData(a);
		int needed = a.Level < LevelXp.Length ? LevelXp[a.Level] : 0;
		data["xpStat"] = new JsonObject
		{
			["lvl"] = Str(a.Level), ["lvlXp"] = Str(a.Xp), ["percentCompleted"] = Str(needed > 0 ? a.Xp * 100 / needed : 0),
		};
		data["isOffer"] = OfferPercent > 0 ? "1" : "0";
		data["offerVal"] = Str(OfferPercent);
		data["offerCoin"] = Str(a.GiftTaken ? 0 : GiftCoins);
		return Done(data);
	}

	static JsonObject ChangePassword(JsonObject request)
	{
		Account a = Authorize(request, out JsonObject refusal);
		if (a == null)
			return refusal;
		string password = Text(request, "newPassword");
		if (a.Kind != "email")
			return Refuse("Only an email account has a password.");
		if (password == "")
			return Refuse("The new password is empty.");
		a.Password = password;
		FirebaseStore.SetPassword(a.Uid, password);
		return Done(null);
	}

	// ---- free coins ----

	/// <summary>Without "coin": how long since the last claim (a new account's timer is full). With "coin": a claim,
	/// granted once the interval is over.</summary>
	static JsonObject PickupTime(JsonObject request)
	{
		Account a = Authorize(request, out JsonObject refusal);
		if (a == null)
			return refusal;
		long now = NowMs();
		long since = a.LastPickup < 0 ? PickupIntervalMs : now - a.LastPickup;
		if (Text(request, "coin") != "")
		{
			if (since < PickupIntervalMs)
				return Refuse("The free coins are not ready yet.");
			if (!int.TryParse(Text(request, "coin"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int coin) || coin <= 0)
				return Refuse("Bad coin amount.");
			a.Coins += coin;
			a.LastPickup = now;
			since = 0;
			SaveEmailRecord(a);
		}
		return Done(new JsonObject { ["timeDiff"] = (int)Math.Min(since, int.MaxValue), ["coin"] = a.Coins });
	}

	/// <summary>The gift popup's claim: adds the coins and restarts the timer.</summary>
	static JsonObject UpdatePickupTime(JsonObject request)
	{
		Account a = Authorize(request, out JsonObject refusal);
		if (a == null)
			return refusal;
		if (!int.TryParse(Text(request, "coin"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int coin) || coin <= 0)
			return Refuse("Bad coin amount.");
		a.Coins += coin;
		a.LastPickup = NowMs();
		a.GiftTaken = true;
		SaveEmailRecord(a);
		return Done(new JsonObject { ["coin"] = a.Coins });
	}

	// ---- matchmaking ----

	/// <summary>Seats the user in the table's filling room (catId "1".."4" = 1on1..1on4 = 2..5 players) and replies at
	/// once; the last player to come in fills the room, which writes its users and started in one database change.</summary>
	static JsonObject MatchMaking(JsonObject request, HashSet<string> matchmaking)
	{
		Account a = Authorize(request, out JsonObject refusal);
		if (a == null)
			return refusal;
		string catId = Text(request, "catId");
		if (!int.TryParse(catId, NumberStyles.None, CultureInfo.InvariantCulture, out int cat) || cat < 1 || cat > 4)
			return Refuse("Unknown table: " + catId);
		LeaveWaitingRoom(a.Uid, null);
		string key = catId + "/" + Text(request, "subCatId");
		if (!waitingRooms.TryGetValue(key, out Room room))
			waitingRooms[key] = room = new Room { Id = "room" + (++lastRoom), Key = key, Max = cat + 1 };
		room.Uids.Add(a.Uid);
		matchmaking.Add(a.Uid);
		if (room.Uids.Count == room.Max)
		{
			waitingRooms.Remove(key);
			Dictionary<string, object> users = new Dictionary<string, object>();
			foreach (string uid in room.Uids)
			{
				users[uid] = new Dictionary<string, object> { ["name"] = accounts[uid].Name };
				accounts[uid].RoomId = room.Id;
			}
			FirebaseStore.Update(RoomsRoot + "/" + room.Id, new Dictionary<string, object> { ["users"] = users, ["started"] = true });
		}
		return Done(new JsonObject { ["max"] = room.Max, ["roomId"] = room.Id });
	}

	static JsonObject StopMatchMaking(JsonObject request)
	{
		LeaveWaitingRoom(Text(request, "userId"), Text(request, "roomId"));
		return Done(null);
	}

	/// <summary>Takes the user out of its waiting room (of that id, or any when roomId is null).</summary>
	static void LeaveWaitingRoom(string uid, string roomId)
	{
		foreach (Room room in waitingRooms.Values.ToList())
		{
			if (roomId != null && room.Id != roomId)
				continue;
			if (room.Uids.Remove(uid) && room.Uids.Count == 0)
				waitingRooms.Remove(room.Key);
		}
	}

	/// <summary>Stamps the path (a room's lastseen) with the time in ms.</summary>
	static JsonObject AddTimestamp(JsonObject request)
	{
		string path = Text(request, "path").Trim('/');
		if (!path.StartsWith(RoomsRoot + "/"))
			return Refuse("ADDTS stamps paths under " + RoomsRoot + "/ only.");
		FirebaseStore.Set(path, NowMs());
		return Done(null);
	}

	// ---- games ----

	static JsonObject GameStart(JsonObject request)
	{
		Account a = Authorize(request, out JsonObject refusal);
		if (a == null)
			return refusal;
		List<string> players = Text(request, "PlayerID").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
		if (players.Count == 0)
			players.Add(a.Uid);
		if (!tables.TryGetValue(Text(request, "catId") + "/" + Text(request, "subCatId"), out int[] table))
			return Refuse("Unknown table.");
		Game game = new Game { Id = "game" + (++lastGame), CatId = Text(request, "catId"), SubCatId = Text(request, "subCatId"), Players = players,
			Table = table, RoomId = a.RoomId };
		games[game.Id] = game;
		// Each player pays the table's fee as the game starts.
		foreach (string uid in players)
		{
			if (!accounts.TryGetValue(uid, out Account player))
				continue;
			player.Coins -= table[0];
			SaveEmailRecord(player);
		}
		return Done(new JsonObject { ["gameId"] = game.Id });
	}

	/// <summary>Records the winner: every player of the game has played one more game of its table; the winner has won
	/// one more and gains the table's reward and win XP, and each other player who is not in the room's leaveplayerlist
	/// (quit or dropped) its loss XP. An empty or unknown gameId (a winner other than the seat that started
	/// the game may not know it) means the winner's latest unfinished game.</summary>
	static JsonObject GameEnd(JsonObject request)
	{
		Account a = Authorize(request, out JsonObject refusal);
		if (a == null)
			return refusal;
		string winner = Text(request, "winningId");
		if (winner == "")
			winner = a.Uid;
		if (!games.TryGetValue(Text(request, "gameId"), out Game game))
			game = games.Values.LastOrDefault(g => g.Winner == null && g.Players.Contains(winner));
		if (game == null)
			return Refuse("Unknown game.");
		if (game.Winner != null)
			return Refuse("This game has already ended.");
		game.Winner = winner;
		List<string> left = LeftPlayers(game);
		foreach (string uid in game.Players)
		{
			if (!accounts.TryGetValue(uid, out Account player))
				continue;
			if (!player.Stats.TryGetValue(game.CatId, out int[] stat))
				player.Stats[game.CatId] = stat = new int[2];
			stat[0]++;
			if (uid == winner)
			{
				stat[1]++;
				player.Coins += game.Table[1];
				AddXp(player, game.Table[2]);
			}
			else if (!left.Contains(uid))
				AddXp(player, game.Table[3]);
			SaveEmailRecord(player);
		}
		return Done(new JsonObject { ["gameId"] = game.Id });
	}

	/// <summary>The uids of the seats ("Pn": the n-th player) in the room's playerleave_data.leaveplayerlist.</summary>
	static List<string> LeftPlayers(Game game)
	{
		List<string> left = new List<string>();
		if (FirebaseStore.Get(RoomsRoot + "/" + game.RoomId + "/playerleave_data") is not string text)
			return left;
		foreach (JsonNode seat in JsonNode.Parse(text)?["leaveplayerlist"]?.AsArray() ?? new JsonArray())
			if (int.TryParse(seat?["id"]?.ToString().TrimStart('P'), NumberStyles.None, CultureInfo.InvariantCulture, out int n)
				&& n >= 1 && n <= game.Players.Count)
				left.Add(game.Players[n - 1]);
		return left;
	}

	static JsonObject GameAnalytics(JsonObject request)
	{
		Account a = Authorize(request, out JsonObject refusal);
		if (a == null)
			return refusal;
		JsonObject data = new JsonObject();
		for (int cat = 1; cat <= 4; cat++)
		{
			int[] stat = a.Stats.TryGetValue(Str(cat), out int[] s) ? s : new int[2];
			data["C" + cat] = new JsonObject { ["totalPlayed"] = stat[0], ["totalWin"] = stat[1] };
		}
		return Done(data);
	}
}
