using System.Text.RegularExpressions;
using Xunit;
using Xunit.Sdk;

namespace Game.Tests;

/// <summary>Issue 7, the game table between players; and the Win and Lost screens after a game.
/// Deals are fixed by P1's --seed: with seed 3 Ann (P1) holds Red 3, Traffic fine, Powerful sly deal, Violet 1, Money 10
/// and draws Money 1, Play once; Bob (P2) holds Purple 3, Dark green 3, Powerful no, Green 1, Green 3 and draws Light
/// blue 1, Pink 2.</summary>
public class TableTests
{
	internal const string G = "Canvas/GameScene";
	internal const string Hand = G + "/MyHand";
	internal const string Top = G + "/TopBar";
	internal const string Pass = G + "/PassButton";

	/// <summary>Players signed in as NAMES, seated in that order (the first is P1 and deals with SEED) on the first table
	/// of the mode for their number; returns once P1's first turn has begun.</summary>
	internal static Player[] Seated(int seed, string speed, Backend backend, params string[] names)
	{
		var players = new List<Player>();
		try
		{
			for (int i = 0; i < names.Length; i++)
				players.Add(new Player(backend, extra: "--speed " + speed + " --seed " + (i == 0 ? seed : i)
					+ " --facebook \"" + names[i] + "," + names[i].ToLowerInvariant() + "@example.com\""));
			foreach (var p in players)
			{
				p.WaitFor("fbLoginBtn [Button]");
				p.Do("click Canvas/LoginPanel/fbLoginBtn");
			}
			foreach (var p in players)
			{
				p.WaitFor("scene:Home");
				LobbyTests.Ready(p);
			}
			LobbyTests.Search(players.ToArray(), names.Length - 1);
			players[0].WaitFor("PassButton [Button]", 30, G);
			HandOf(players[0], 7);
			return players.ToArray();
		}
		catch
		{
			foreach (var p in players)
				p.Dispose();
			throw;
		}
	}

	/// <summary>The path of the hand card of that prefab name.</summary>
	internal static string Card(Player p, string name)
	{
		string slot = null;
		foreach (string line in p.Show(Hand).Replace("\r", "").Split('\n'))
		{
			if (line.StartsWith("  Slot"))
				slot = line.Trim();
			else if (line.StartsWith("    " + name + "(Clone) ["))
				return Hand + "/" + slot + "/" + name + "(Clone)";
		}
		throw new XunitException(name + " is not in the hand:\n" + p.Show(Hand));
	}

	internal static string[] Cards(Player p) =>
		Regex.Matches(p.Show(Hand), @"^    (\S.*)\(Clone\) \[", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

	/// <summary>Lets frames run until the hand holds COUNT cards; returns them.</summary>
	internal static string[] HandOf(Player p, int count, int seconds = 20)
	{
		var until = DateTime.Now.AddSeconds(seconds);
		string[] cards;
		while ((cards = Cards(p)).Length != count && DateTime.Now < until)
			p.Do("wait 0.3");
		Assert.Equal(count, cards.Length);
		return cards;
	}

	/// <summary>Presses Pass once the table has no write pending (no "Waiting" under LoaderObj), as a player waits out
	/// the waiting sign.</summary>
	internal static void PassTurn(Player p)
	{
		var until = DateTime.Now.AddSeconds(10);
		while (p.Show(G).Contains("LoaderObj") && DateTime.Now < until)
			p.Do("wait 0.2");
		p.Do("click " + Pass);
	}

	internal static string Spot(int holder) => G + "/HitAreaP/Spot" + holder;

	/// <summary>Drags that hand card onto ZONE, and lets the frame end (a card played from the hand is destroyed then).</summary>
	/// <summary>Plays a card, then lets its writes to the room settle, as a person's pace does (the player_data
	/// writes of a move queue behind each other).</summary>
	internal static void Drag(Player p, string card, string zone)
	{
		p.Do("drag " + Card(p, card) + " " + zone);
		p.Do("wait 2");
	}

	static int Seconds(string topBar) =>
		int.Parse(Regex.Match(topBar, "Timer \\[Text: \"00:(\\d\\d)\"\\]").Groups[1].Value);

	/// <summary>It is that player's turn with 3 moves, on a running clock.</summary>
	static string MyTurn(Player p, int seconds = 30)
	{
		p.WaitFor("PassButton [Button]", seconds, G);
		return p.WaitFor("MoveCount [Text: \"3\"]", 10, Top);
	}

	static void NotMyTurn(Player p)
	{
		string table = p.Show(G);
		Assert.DoesNotContain("PassButton", table);
		Assert.Contains("Timer [Text: \"00:00\"]", table);
		Assert.Contains("MoveCount [Text: \"0\"]", table);
	}

	[Fact]
	public void DealShowsEachHandAndStartsTheFirstTurn()
	{
		using var backend = new Backend();
		var seats = Seated(3, "4", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		string turn = MyTurn(ann);
		Assert.InRange(Seconds(turn), 40, 59);
		Assert.Equal(new[] { "Red 3", "Traffic fine", "Powerful sly deal", "Violet 1", "Money 10", "Money 1", "Play once" }, Cards(ann));
		Assert.Equal(new[] { "Purple 3", "Dark green 3", "Powerful no", "Green 1", "Green 3" }, HandOf(bob, 5));
		NotMyTurn(bob);
		foreach (var (p, other, seat) in new[] { (ann, "Bob", 2), (bob, "Ann", 1) })
		{
			string panel = p.Show("Canvas/OpponentPanels/Player" + seat);
			Assert.Contains("Name [Text: \"" + other + "\"]", panel);
			Assert.Contains("TotalProperty [Text: \"0 M\"]", panel);
			Assert.Contains("TotalMoney [Text: \"0 M\"]", panel);
		}
	}

	[Fact]
	public void TurnDrawsTwoAndShowsWhoseTurnItIsEverywhere()
	{
		using var backend = new Backend();
		var seats = Seated(3, "4", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		PassTurn(ann);
		int first = Seconds(MyTurn(bob));
		Assert.Equal(new[] { "Purple 3", "Dark green 3", "Powerful no", "Green 1", "Green 3", "Light blue 1", "Pink 2" }, Cards(bob));
		foreach (var p in new[] { ann, bob })
			p.WaitFor("Bob drew two cards", 10, G + "/MoveLog");
		NotMyTurn(ann);
		bob.Do("wait 8");
		Assert.InRange(Seconds(bob.Show(Top)), first - 10, first - 6);
	}

	[Fact]
	public void BankTakesMoneyOnEveryClientButNoProperty()
	{
		using var backend = new Backend();
		var seats = Seated(3, "4", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		MyTurn(ann);
		// The deal and the draw settle (their writes, the deal's animation) before the player moves.
		ann.Do("wait 1");
		Drag(ann, "Money 10", "M");
		ann.WaitFor("MyTotalMoney [Text: \"10 M\"]", 10, G);
		Assert.Contains("MoveCount [Text: \"2\"]", ann.Show(Top));
		Assert.DoesNotContain("Money 10", Cards(ann));
		bob.WaitFor("TotalMoney [Text: \"10 M\"]", 10, "Canvas/OpponentPanels/Player1");
		// A property card is refused: it stays in the hand and no move is used.
		Drag(ann, "Red 3", "M");
		ann.Do("wait 1");
		Assert.Contains("Red 3", Cards(ann));
		Assert.Contains("MoveCount [Text: \"2\"]", ann.Show(Top));
		Assert.Contains("MyTotalMoney [Text: \"10 M\"]", ann.Show(G));
	}

	[Fact]
	public void PropertyLandsInItsColoursHolderOnEveryClient()
	{
		using var backend = new Backend();
		var seats = Seated(3, "4", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		MyTurn(ann);
		Drag(ann, "Red 3", Spot(0));
		Drag(ann, "Violet 1", Spot(5));
		// A new colour opens on the first empty holder only.
		Assert.Contains("Violet 1", Cards(ann));
		Assert.Contains("MoveCount [Text: \"2\"]", ann.Show(Top));
		Drag(ann, "Violet 1", Spot(1));
		ann.Do("wait 0.5");
		Assert.Contains("Red 3(Clone)(Clone)", ann.Show(G + "/PropertyArea/Holder0"));
		Assert.Contains("Violet 1(Clone)(Clone)", ann.Show(G + "/PropertyArea/Holder1"));
		string counts = ann.Show(G + "/PropertyCounts");
		Assert.Contains("CountBg0\n    Count [Text: \"1\"]", counts.Replace("\r", ""));
		Assert.Contains("CountBg1\n    Count [Text: \"1\"]", counts.Replace("\r", ""));
		Assert.Contains("MoveCount [Text: \"1\"]", ann.Show(Top));
		bob.WaitFor("TotalProperty [Text: \"5 M\"]", 10, "Canvas/OpponentPanels/Player1");
		bob.Do("click Canvas/OpponentPanels/Player1/PropertyInfo");
		string seen = bob.Show(G + "/OppPropertyPanel").Replace("\r", "");
		Assert.Contains("Slot0\n      Red 3(Clone)", seen);
		Assert.Contains("Slot1\n      Violet 1(Clone)", seen);
		bob.WaitFor("Ann played the property", 10, G + "/MoveLog");
	}

	/// <summary>Seed 28137 deals Ann Violet 2, Play again, Violet 1, Force payment, the brown/light blue wild, the
	/// all-colour wild (joker) and a House.</summary>
	[Fact]
	public void WildCardsAndBuildingsJoinSetsAndMove()
	{
		using var backend = new Backend();
		var seats = Seated(28137, "4", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		const string Area = G + "/PropertyArea/";
		MyTurn(ann);
		// Rotated in the hand, the two-colour card opens a light blue holder.
		string wild = Card(ann, "Wild brown light blue");
		ann.Do("click " + wild + "/dualCardRotateBtn");
		ann.Do("drag " + wild + " " + Spot(0));
		Drag(ann, "Violet 1", Spot(1));
		Drag(ann, "Violet 2", Spot(1));
		MyTurn(bob);
		PassTurn(bob);
		MyTurn(ann);
		Assert.Matches("31_180_lightblue_property_0", File.ReadAllText(Path.Combine(bob.Profile, "player.log")));
		// A building joins the complete violet set, the joker the light blue one.
		Drag(ann, "House", Spot(1));
		Drag(ann, "joker", Spot(0));
		ann.Do("wait 0.5");
		Assert.Contains("House(Clone)(Clone)", ann.Show(Area + "Holder1"));
		Assert.Contains("joker(Clone)(Clone)", ann.Show(Area + "Holder0"));
		Assert.Contains("CountBg0\n    Count [Text: \"2\"]", ann.Show(G + "/PropertyCounts").Replace("\r", ""));
		// Rotated where it lies, the wild card turns brown and moves to a holder of its own.
		ann.Do("click " + Area + "Holder0/Wild brown light blue(Clone)(Clone)/dualCardRotateBtn");
		ann.Do("click " + G + "/SpecialCardPanel/Holder2");
		ann.Do("wait 0.5");
		Assert.Contains("Wild brown light blue(Clone)(Clone)", ann.Show(Area + "Holder2"));
		Assert.Contains("MoveCount [Text: \"0\"]", ann.Show(Top));
		MyTurn(bob);
		PassTurn(bob);
		MyTurn(ann);
		// The joker moves onto the brown wild card (the set is complete), then the House follows it there.
		ann.Do("click " + Area + "Holder0/joker(Clone)(Clone)");
		ann.Do("wait 0.1");
		ann.Do("click " + G + "/SubSetPanel/Container/joker(Clone)/addWildCardBtn");
		ann.Do("click " + G + "/SpecialCardPanel/Holder2");
		ann.Do("wait 0.5");
		string holder1 = ann.Show(Area + "Holder1");
		Assert.Contains("Wild brown light blue(Clone)(Clone)", holder1);
		Assert.Contains("joker(Clone)(Clone)", holder1);
		ann.Do("click " + Area + "Holder0/House(Clone)(Clone)");
		ann.Do("wait 0.1");
		ann.Do("click " + G + "/SubSetPanel/Container/House(Clone)/btnChangePosition");
		ann.Do("click " + G + "/SpecialCardPanel/Holder1");
		ann.Do("wait 0.5");
		Assert.Contains("House(Clone)(Clone)", ann.Show(Area + "Holder1"));
		Assert.DoesNotContain("House", ann.Show(Area + "Holder0"));
		Assert.Contains("MoveCount [Text: \"1\"]", ann.Show(Top));
		bob.WaitFor("TotalProperty [Text: \"8 M\"]", 10, "Canvas/OpponentPanels/Player1");
		bob.Do("click Canvas/OpponentPanels/Player1/PropertyInfo");
		string seen = bob.WaitFor("House(Clone)", 10, G + "/OppPropertyPanel").Replace("\r", "");
		Assert.Matches(@"Slot0\n      Violet 1\(Clone\) \[Button\]\n        CardImage\n      Violet 2\(Clone\) \[Button\]\n        CardImage\n    Slot1\n", seen);
		Assert.Contains("CountBg1\n      Count [Text: \"2\"]", seen);
	}

	[Fact]
	public void PassTrimsTheHandToSevenAndStartsTheNextSeat()
	{
		using var backend = new Backend();
		var seats = Seated(3, "4", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		PassTurn(ann);
		MyTurn(bob);
		PassTurn(bob);
		MyTurn(ann);
		Assert.Equal(9, Cards(ann).Length);
		PassTurn(ann);
		MyTurn(bob);
		ann.Do("wait 1");
		Assert.Equal(7, Cards(ann).Length);
		NotMyTurn(ann);
	}

	[Fact]
	public void TurnPassesByItselfWithNoMoveLeft()
	{
		using var backend = new Backend();
		var seats = Seated(3, "4", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		MyTurn(ann);
		ann.Do("wait 1");
		Drag(ann, "Money 10", "M");
		Drag(ann, "Money 1", "M");
		Drag(ann, "Red 3", Spot(0));
		string top = ann.Show(Top);
		Assert.Contains("MoveCount [Text: \"0\"]", top);
		Assert.InRange(Seconds(top), 40, 59);
		// Some 6 s of the game's clock (1.5 s here), long before the timer's 40 s or more are out (10 s here).
		MyTurn(bob, 8);
		NotMyTurn(ann);
	}

	[Fact]
	public void TurnPassesWhenTheTimerRunsOut()
	{
		using var backend = new Backend();
		var seats = Seated(3, "10", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		ann.WaitFor("Timer [Text: \"00:0", 20, Top);
		MyTurn(bob);
		NotMyTurn(ann);
	}

	[Fact]
	public void ThreePlayersTakeTurnsInSeatOrder()
	{
		using var backend = new Backend();
		var seats = Seated(3, "4", backend, "Ann", "Bob", "Cid");
		using var ann = seats[0];
		using var bob = seats[1];
		using var cid = seats[2];
		MyTurn(ann);
		Assert.Equal(7, Cards(ann).Length);
		foreach (var p in new[] { bob, cid })
		{
			HandOf(p, 5);
			NotMyTurn(p);
		}
		var order = new[] { ann, bob, cid, ann };
		string[] names = { "Ann", "Bob", "Cid", "Ann" };
		for (int i = 1; i < order.Length; i++)
		{
			PassTurn(order[i - 1]);
			MyTurn(order[i]);
			foreach (var p in seats)
			{
				p.WaitFor(names[i] + " drew two cards", 10, G + "/MoveLog");
				if (p != order[i])
					NotMyTurn(p);
			}
		}
		Assert.Equal(9, Cards(ann).Length);
	}

	/// <summary>Seed 1477660 lets Bob (P2) win: he holds Dark blue 1, the brown/light blue wild, Violet 1, Brown 2 and
	/// draws Dark blue 2, then Violet 2. Only P1 gets the game id from GAME_START; Bob's GAME_END must carry it too.</summary>
	[Fact]
	public void WinnerOnAnotherSeatSendsTheGameId()
	{
		using var backend = new Backend();
		var seats = Seated(1477660, "4", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		PassTurn(ann);
		MyTurn(bob);
		Drag(bob, "Brown 2", Spot(0));
		Drag(bob, "Wild brown light blue", Spot(0));
		Drag(bob, "Dark blue 1", Spot(1));
		MyTurn(ann);
		PassTurn(ann);
		MyTurn(bob);
		Drag(bob, "Dark blue 2", Spot(1));
		Drag(bob, "Violet 1", Spot(2));
		Drag(bob, "Violet 2", Spot(2));
		Assert.Contains("SubHeading [Text: \"LOSS\"]", ann.WaitFor("Bob has won the game", 15, G));
		Assert.Contains("SubHeading [Text: \"WIN\"]", bob.WaitFor("Bob has won the game", 15, G));
		bob.Do("wait 1");
		Assert.Matches("\"type\":\"GAME_END\".*\"gameId\":\"game1\"", File.ReadAllText(Path.Combine(bob.Profile, "player.log")));
	}

	/// <summary>Seed 475747 deals Ann both browns, both violets and both dark blues: three sets, the count of the
	/// 1on1 $100 table, in two turns of three moves.</summary>
	[Fact]
	public void CompletingTheSetsWinsAndTheScreensShowTheResult()
	{
		using var backend = new Backend();
		var seats = Seated(475747, "4", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		MyTurn(ann);
		Drag(ann, "Brown 1", Spot(0));
		Drag(ann, "Brown 2", Spot(0));
		Drag(ann, "Violet 2", Spot(1));
		MyTurn(bob);
		PassTurn(bob);
		MyTurn(ann);
		Drag(ann, "Violet 1", Spot(1));
		Drag(ann, "Dark blue 1", Spot(2));
		Drag(ann, "Dark blue 2", Spot(2));
		foreach (var (p, heading) in new[] { (ann, "WIN"), (bob, "LOSS") })
		{
			string over = p.WaitFor("GameOverPanel", 15, G);
			Assert.Contains("SubHeading [Text: \"" + heading + "\"]", over);
			Assert.Contains("Description [Text: \"Ann has won the game by completing the sets\"]", over);
			p.Do("click " + G + "/GameOverPanel/OK");
		}
		// Win: the table's win XP and reward, the name, the cached totals (the fee taken) and, two seconds on, the server's.
		ann.WaitFor("scene:Win");
		string win = ann.Show("Canvas");
		Assert.Contains("userName [Text: \"Ann\"]", win);
		Assert.Contains("xpText [Text: \"10\"]", win);
		Assert.Contains("rewardText [Text: \"180\"]", win);
		Assert.Contains("TotalCoinsTxt [Text: \"900\"]", win);
		Assert.Contains("TotalXpCountTxt [Text: \"0\"]", win);
		bob.WaitFor("scene:Lost");
		string lost = bob.Show("Canvas");
		Assert.Contains("userName [Text: \"Bob\"]", lost);
		Assert.Contains("xpText [Text: \"2\"]", lost);
		Assert.Contains("TotalCoinsTxt [Text: \"900\"]", lost);
		Assert.Contains("TotalXpCountTxt [Text: \"0\"]", lost);
		// The server took the fee at the start and paid the reward and the XP: 10 XP take Ann through levels 1 and 2.
		string annTotals = ann.WaitFor("TotalCoinsTxt [Text: \"1080\"]", 10, "Canvas");
		Assert.Contains("TotalXpCountTxt [Text: \"3\"]", annTotals);
		Assert.Contains("TotalXpLevelTxt [Text: \"3\"]", annTotals);
		string bobTotals = bob.WaitFor("TotalXpCountTxt [Text: \"2\"]", 10, "Canvas");
		Assert.Contains("TotalCoinsTxt [Text: \"900\"]", bobTotals);
		Assert.Contains("TotalXpLevelTxt [Text: \"1\"]", bobTotals);
		ann.Do("click Canvas/homeBtn");
		bob.Do("click Canvas/playAgainBtn");
		foreach (var (p, wins) in new[] { (ann, "1/1"), (bob, "0/1") })
		{
			p.WaitFor("scene:Home");
			LobbyTests.Ready(p);
			p.Do("click " + LobbyTests.Lobby + "/ProfileButton");
			p.WaitFor("scene:Profile");
			Assert.Contains("wins [Text: \"" + wins + "\"]", p.WaitFor("/1\"", 10, "Canvas/stats/1on1"));
		}
	}

	/// <summary>Seed 28137 (as above): the light blue holder keeps only the joker once the wild card moves off it, so it
	/// takes any colour again, on every client.</summary>
	[Fact]
	public void JokerLeftAloneOnItsHolderTakesAnyColour()
	{
		using var backend = new Backend();
		var seats = Seated(28137, "4", backend, "Ann", "Bob");
		using var ann = seats[0];
		using var bob = seats[1];
		const string Area = G + "/PropertyArea/";
		MyTurn(ann);
		string wild = Card(ann, "Wild brown light blue");
		ann.Do("click " + wild + "/dualCardRotateBtn");
		Drag(ann, "Wild brown light blue", Spot(0));
		Drag(ann, "joker", Spot(0));
		ann.Do("click " + Area + "Holder0/Wild brown light blue(Clone)(Clone)/dualCardRotateBtn");
		ann.Do("click " + G + "/SpecialCardPanel/Holder1");
		ann.Do("wait 0.5");
		Assert.Contains("Wild brown light blue(Clone)(Clone)", ann.Show(Area + "Holder1"));
		MyTurn(bob);
		Assert.Matches("32_0_all_property_0", File.ReadAllText(Path.Combine(bob.Profile, "player.log")));
		PassTurn(bob);
		MyTurn(ann);
		Drag(ann, "Violet 1", Spot(0));
		Assert.Contains("Violet 1(Clone)(Clone)", ann.Show(Area + "Holder0"));
		Assert.Contains("MoveCount [Text: \"2\"]", ann.Show(Top));
	}
}
