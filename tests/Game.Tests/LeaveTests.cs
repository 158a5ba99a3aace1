using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using Xunit;

namespace Game.Tests;

/// <summary>Leaving a game (the quit panel) and going away and back (the app in the background), seen by the others.</summary>
public class LeaveTests
{
	const string Speed = "--speed 4";

	/// <summary>Guests who pick the first table of a mode (0: two players, 1: three), in seat order P1, P2…, once dealt.</summary>
	static Player[] Table(Backend backend, int mode, int players)
	{
		var table = new Player[players];
		try
		{
			Seat(backend, mode, table);
		}
		catch
		{
			foreach (Player p in table)
				p?.Dispose();
			throw;
		}
		return table;
	}

	static void Seat(Backend backend, int mode, Player[] table)
	{
		for (int i = 0; i < table.Length; i++)
		{
			table[i] = ScreenTests.GuestAtHome(backend, "--seed " + (i + 1) + " " + Speed);
			// Home's Start lists the 1on1 tables first.
			table[i].WaitFor("GameOptionButtons(Clone)", 30, "Canvas/HomeScene/SubGameOption/Tables");
			table[i].Do("call Home.click_gameOpt " + mode);
			table[i].WaitFor("1 on " + (mode + 1), 10, "Canvas/HomeScene/SubGameOption/Title");
			// The former tables go at the end of a frame.
			table[i].Do("wait 0.2");
			table[i].Do("click Canvas/HomeScene/SubGameOption/Tables/GameOptionButtons(Clone)#1");
		}
		// Dealt: five cards each, and P1, whose turn is first, has drawn two more.
		foreach (Player p in table)
		{
			p.WaitFor("MyHand", 60);
			Until(() => Cards(p) >= 5, 30, "the deal");
		}
		Until(() => Cards(table[0]) == 7, 30, "the first draw");
		table[0].WaitFor("PassButton [Button]", 30, "Canvas/GameScene");
	}

	/// <summary>What the backend's database holds at a path under the game's room (game nodes are JSON text, parsed here).</summary>
	internal static JsonElement Room(Backend backend, string path)
	{
		JsonElement rooms = Db(backend, "rooms1");
		string room = rooms.EnumerateObject().Single().Name;
		JsonElement value = Db(backend, "rooms1/" + room + "/" + path);
		return value.ValueKind == JsonValueKind.String ? JsonDocument.Parse(value.GetString()).RootElement : value;
	}

	static JsonElement Db(Backend backend, string path)
	{
		using var ws = new ClientWebSocket();
		ws.ConnectAsync(new Uri(backend.Url.Replace("http", "ws") + "/firebase/db"), CancellationToken.None).Wait();
		byte[] ask = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { id = 1, op = "get", path }));
		ws.SendAsync(ask, WebSocketMessageType.Text, true, CancellationToken.None).Wait();
		var text = new MemoryStream();
		var buffer = new byte[65536];
		WebSocketReceiveResult r;
		do
		{
			r = ws.ReceiveAsync(buffer, CancellationToken.None).Result;
			text.Write(buffer, 0, r.Count);
		} while (!r.EndOfMessage);
		return JsonDocument.Parse(text.ToArray()).RootElement.GetProperty("value").Clone();
	}

	static string[] Left(Backend backend) =>
		Room(backend, "playerleave_data").GetProperty("leaveplayerlist").EnumerateArray().Select(e => e.GetProperty("id").GetString()).ToArray();

	static int Turn(Backend backend) => Room(backend, "currentplayer").GetProperty("currentplayer").GetInt32();

	/// <summary>The seat's last heartbeat stamp, ms since the epoch (seats in join order).</summary>
	static long LastSeen(Backend backend, int seat) =>
		Room(backend, "users").EnumerateObject().ElementAt(seat - 1).Value.GetProperty("lastseen").GetInt64();

	static long Age(Backend backend, int seat) => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - LastSeen(backend, seat);

	static int Cards(Player p) => p.Show("Canvas/GameScene/MyHand").Split("(Clone) [Button]").Length - 1;

	static string Timer(Player p) => p.Show("Canvas/GameScene/TopBar/Timer");

	static void Until(Func<bool> condition, int seconds, string what)
	{
		var until = DateTime.Now.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.Now > until) throw new Xunit.Sdk.XunitException("never: " + what);
			Thread.Sleep(200);
		}
	}

	[Fact]
	public void QuitWithTwoPlayers()
	{
		using var backend = new Backend();
		Player[] t = Table(backend, 0, 2);
		using Player a = t[0], b = t[1];
		b.Do("click Canvas/GameScene/TopBar/Close");
		b.WaitFor("Do you want to leave the game?");
		b.Do("click Canvas/QuitGamePanel(Clone)/No");
		b.Do("wait 0.5");
		Assert.DoesNotContain("QuitGamePanel(Clone)", b.Show());
		Assert.Contains("Timer", b.Show("Canvas/GameScene"));

		string hand = a.Show("Canvas/GameScene/MyHand");
		b.Do("click Canvas/GameScene/TopBar/Close");
		b.Do("click Canvas/QuitGamePanel(Clone)/Yes");
		b.WaitFor("scene:Lost");

		// The leaver's panel greys; the turn of the one left goes on (quitting ends only the quitter's own turn).
		a.WaitFor("Disable", 10, "Canvas/OpponentPanels/Player2");
		Assert.Equal(new[] { "P2" }, Left(backend));
		a.Do("wait 4");
		Assert.Equal(1, Turn(backend));
		Assert.Equal(hand, a.Show("Canvas/GameScene/MyHand"));
		Assert.Contains("PassButton [Button]", a.Show("Canvas/GameScene"));
	}

	[Fact]
	public void TheTurnOfASeatThatLeftPassesOnAndItsCardsGoBackToTheDeck()
	{
		using var backend = new Backend();
		Player[] t = Table(backend, 0, 2);
		using Player a = t[0], b = t[1];
		JsonElement players = Room(backend, "player_data");
		int[] leaverHand = players.GetProperty("player2").GetProperty("handcards").EnumerateArray().Select(c => c.GetProperty("id").GetInt32()).ToArray();
		Assert.NotEmpty(leaverHand);
		b.Do("click Canvas/GameScene/TopBar/Close");
		b.Do("click Canvas/QuitGamePanel(Clone)/Yes");
		a.WaitFor("Disable", 20, "Canvas/OpponentPanels/Player2");

		int cards = Cards(a);
		a.Do("click Canvas/GameScene/PassButton");
		// The turn reaches the seat that left and comes straight back: a new turn, with its draw from the deck.
		Until(() => Cards(a) == cards + 2, 20, "a new turn's draw");
		Assert.Equal(1, Turn(backend));
		a.WaitFor("PassButton [Button]", 10, "Canvas/GameScene");
		// The draw publishes the deck, with the leaver's cards given back.
		Until(() => leaverHand.All(Room(backend, "deck").GetProperty("deck").EnumerateArray().Select(c => c.GetProperty("id").GetInt32()).Contains), 10, "the leaver's cards in the deck");
	}

	[Fact]
	public void AwayAndBackWithTwoPlayers()
	{
		using var backend = new Backend();
		Player[] t = Table(backend, 0, 2);
		using Player a = t[0], b = t[1];

		// Away for a short while: no heartbeat meanwhile; the other waits with the game paused.
		b.Do("pause");
		a.WaitFor("Waiting for the other players to come back...", 20);
		string frozen = Timer(a);
		long stamp = LastSeen(backend, 2);
		a.Do("wait 12");
		Assert.Equal(frozen, Timer(a));
		Assert.Equal(stamp, LastSeen(backend, 2));
		Assert.True(Age(backend, 1) < 2000);
		b.Do("resume");
		Until(() => !a.Show().Contains("Waiting for the other"), 10, "the wait ends");
		Until(() => Timer(a) != frozen, 10, "the turn clock goes on");
		b.Do("wait 4");
		Assert.DoesNotContain("Waiting for the other", b.Show());
		Assert.Empty(Left(backend));
		Assert.Equal(1, Turn(backend));

		// Away past the limit: the other passes the turn and goes on alone; the away player can only leave.
		b.Do("pause");
		a.WaitFor("Waiting for the other players to come back...", 20);
		a.WaitFor("Disable", 40, "Canvas/OpponentPanels/Player2");
		Assert.Equal(new[] { "P2" }, Left(backend));
		Assert.DoesNotContain("Waiting for the other", a.Show());
		a.WaitFor("PassButton [Button]", 20, "Canvas/GameScene");
		Assert.Equal(1, Turn(backend));
		b.Do("resume");
		b.WaitFor("You were away too long.", 10);
		b.Do("click Canvas/GameScene/MaximumWaitingTimeMsg/OK");
		b.WaitFor("scene:Lost");
	}

	[Fact]
	public void AwayPastTheLimitWithThreePlayers()
	{
		using var backend = new Backend();
		Player[] t = Table(backend, 1, 3);
		using Player a = t[0], b = t[1], c = t[2];
		b.Do("pause");
		a.WaitFor("Waiting for the other players to come back...", 20);
		c.WaitFor("Waiting for the other players to come back...", 20);
		// While the game is paused the waiting players' heartbeats go on, so they do not take each other for gone.
		a.Do("wait 16");
		Assert.True(Age(backend, 1) < 2000);
		Assert.True(Age(backend, 3) < 2000);

		// The lowest seat online (P1) passes the turn and publishes P2 as gone; the turn skips P2 and reaches P3.
		a.WaitFor("Disable", 40, "Canvas/OpponentPanels/Player2");
		c.WaitFor("Disable", 20, "Canvas/OpponentPanels/Player2");
		Assert.Equal(new[] { "P2" }, Left(backend));
		c.WaitFor("PassButton [Button]", 20, "Canvas/GameScene");
		Assert.Equal(3, Turn(backend));
		Assert.DoesNotContain("Waiting for the other", a.Show());
		Assert.DoesNotContain("Waiting for the other", c.Show());
		Assert.DoesNotContain("Disable", a.Show("Canvas/OpponentPanels/Player3"));
		b.Do("resume");
		b.WaitFor("You were away too long.", 10);
	}

	/// <summary>Away a short while, back, and away again past the limit before the away check that started on the
	/// return has seen the seat back: on the next return the warning stays up (that check used to hide it a tick
	/// later). P1 runs at half speed, so that it has not yet published P2 as gone when P2 returns.</summary>
	[Fact]
	public void AwayAgainPastTheLimitKeepsTheWarning()
	{
		using var backend = new Backend();
		using Player a = ScreenTests.GuestAtHome(backend, "--seed 1 --speed 0.5");
		using Player b = ScreenTests.GuestAtHome(backend, "--seed 2 " + Speed);
		foreach (Player p in new[] { a, b })
		{
			p.WaitFor("GameOptionButtons(Clone)", 30, "Canvas/HomeScene/SubGameOption/Tables");
			p.Do("click Canvas/HomeScene/SubGameOption/Tables/GameOptionButtons(Clone)#1");
		}
		a.WaitFor("PassButton [Button]", 60);
		b.WaitFor("MyHand", 60);

		string log = Path.Combine(b.Profile, "player.log");
		int Offline() => File.ReadAllText(log).Split("UIHandlerFirebase I am offline").Length;
		bool caught = false;
		for (int i = 0; i < 10 && !caught; i++)
		{
			int seen = Offline();
			b.Do("pause");
			Thread.Sleep(6000);
			b.Do("resume");
			// Back, with the last stamp older than the offline limit: the away check starts until a new stamp is seen.
			var until = DateTime.Now.AddSeconds(4);
			while (!caught && DateTime.Now < until)
			{
				Thread.Sleep(20);
				caught = Offline() > seen;
			}
			if (caught)
				b.Do("pause");
		}
		Assert.True(caught, "the away check never started");
		Thread.Sleep(61000);
		b.Do("resume");
		b.WaitFor("You were away too long.", 10);
		b.Do("wait 3");
		Assert.Contains("You were away too long.", b.Show());
	}
}
