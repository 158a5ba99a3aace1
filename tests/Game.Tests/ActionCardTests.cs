using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests;

/// <summary>
/// Action cards between players at the table: charges and payment, deals, counters and turn effects. The first
/// player seated is P1, whose --seed deals (hands and deck as each test notes).
/// </summary>
public class ActionCardTests
{
	const string T = "Canvas/GameScene/";

	/// <summary>The backend and the players seated at one table of the mode (0 = 1on1, 1 = 1on2), in seat order.</summary>
	internal sealed class Table : IDisposable
	{
		public readonly Backend Backend = new Backend();
		public readonly List<Player> P = new List<Player>();

		public Table(int mode, int speed, int seed, int seats)
		{
			for (int i = 0; i < seats; i++)
				P.Add(ScreenTests.GuestAtHome(Backend, "--seed " + (i == 0 ? seed : i) + " --speed " + speed));
			foreach (Player p in P)
			{
				p.Do("call Home.click_gameOpt " + mode);
				// The table buttons of the mode shown before go at the end of the frame.
				p.Do("wait 0.3");
				p.Do("click Canvas/HomeScene/SubGameOption/Tables/GameOptionButtons(Clone)");
			}
			P[0].WaitFor("PassButton [Button]", 60);
			MyTurn(P[0], 7);
		}

		public void Dispose()
		{
			foreach (Player p in P) p.Dispose();
			Backend.Dispose();
		}
	}

	/// <summary>The path of the card (prefab name) in the player's hand, once it is there.</summary>
	internal static string Card(Player p, string name)
	{
		for (int i = 0; i < 100; i++)
		{
			string slot = null;
			foreach (string line in p.Show(T + "MyHand").Split('\n'))
			{
				Match m = Regex.Match(line, @"^  (Slot\d+)\s*$");
				if (m.Success) slot = m.Groups[1].Value;
				else if (slot != null && line.StartsWith("    " + name + "(Clone)")) return T + "MyHand/" + slot + "/" + name + "(Clone)";
			}
			p.Do("wait 0.2");
		}
		throw new Xunit.Sdk.XunitException(name + " never came into the hand:\n" + p.Show(T + "MyHand"));
	}

	/// <summary>Plays a card from the hand, then lets its writes to the room settle, as a person's pace does (the
	/// player_data writes of a move queue behind each other; the pass's own write carries the turn change).</summary>
	internal static void Play(Player p, string card, string zone)
	{
		p.Do("drag " + Card(p, card) + " " + zone);
		p.Do("wait 1");
	}

	internal static void Pass(Player p)
	{
		p.Do("click " + T + "PassButton");
		p.Do("wait 1");
	}

	/// <summary>Presses a button of the table; what it opens gets its own buttons a frame later (Start).</summary>
	internal static void Click(Player p, string path)
	{
		p.Do("click " + T + path);
		p.Do("wait 0.3");
	}

	internal static int HandSize(Player p) => Regex.Matches(p.Show(T + "MyHand"), @"^    \S.*\(Clone\)", RegexOptions.Multiline).Count;

	/// <summary>Waits for the player's turn, once its draw has brought the hand to that many cards.</summary>
	internal static void MyTurn(Player p, int cards)
	{
		p.WaitFor("PassButton [Button]", 60, T.TrimEnd('/'));
		for (int i = 0; i < 100 && HandSize(p) != cards; i++) p.Do("wait 0.2");
		Assert.Equal(cards, HandSize(p));
		// The deal and the draw settle (their writes, the deal's animation) before the player moves.
		p.Do("wait 1");
	}

	internal static string Money(string m) => "[Text: \"" + m + " M\"]";

	/// <summary>Seed 660: P1 Money 3, Church, Pink 3, joker, Purple 3 (+ Money 4, Play again); P2 Yellow 2, Rent all
	/// colours, Money 5, Monopoly deal, Double the rent. P2 charges the doubled rent of its yellow set, P1 pays it
	/// from its bank and its property.</summary>
	[Fact]
	public void RentWithDoubleTheRentIsPaidWithMoneyAndPropertyOnEveryClient()
	{
		using var table = new Table(0, 2, 660, 2);
		Player a = table.P[0], b = table.P[1];
		Play(a, "Money 3", "M");
		Play(a, "Pink 3", T + "HitAreaP/Spot0");
		Pass(a);
		MyTurn(b, 7);
		Play(b, "Yellow 2", T + "HitAreaP/Spot0");
		Play(b, "Rent all colours", "ActionCardArea");
		Click(b, "ConfirmMsg/Yes");
		Click(b, "SelectPropertyCardPanel/Set0");

		a.WaitFor("Please give rent 4 M", 20, T.TrimEnd('/'));
		Click(a, "M");
		Click(a, "MyMoneyPanel/Slots/Slot0/Money 3(Clone)");
		Click(a, "SubSetPanel/Container/Money 3(Clone)/btnPay");
		Click(a, "PropertyArea/Holder0/Pink 3(Clone)(Clone)");
		Click(a, "SubSetPanel/Container/Pink 3(Clone)/btnPay");
		Click(a, "PayRentMoneyPanel/Confirm");

		b.WaitFor("Pink 3", 20, T + "PropertyArea");
		b.WaitFor(Money("3"), 20, T + "MyTotalMoney");
		a.WaitFor(Money("3"), 20, "Canvas/OpponentPanels/Player2/TotalMoney");
		Assert.Contains(Money("0"), a.Show(T + "MyTotalMoney"));
		Assert.DoesNotContain("Pink 3", a.Show(T + "PropertyArea"));
		b.WaitFor(Money("0"), 20, "Canvas/OpponentPanels/Player1/TotalProperty");
	}

	/// <summary>Seed 1: P1 Dark green 3, Orange 1, Church, Card thief, Force payment; P2 draws Debt collector. P1 does
	/// nothing on the pay screen and pays the 5 M automatically with what it has: Card thief (3 M) and a property.</summary>
	[Fact]
	public void TargetWhoDoesNothingIsPaidForAfterTheWait()
	{
		using var table = new Table(0, 2, 1, 2);
		Player a = table.P[0], b = table.P[1];
		Play(a, "Dark green 3", T + "HitAreaP/Spot0");
		Play(a, "Card thief", "M");
		Pass(a);
		MyTurn(b, 7);
		Play(b, "Debt collector", "ActionCardArea");
		a.WaitFor("Give Debt of 5 M", 20, T.TrimEnd('/'));

		b.WaitFor("Dark green 3", 30, T + "PropertyArea");
		b.WaitFor(Money("3"), 20, T + "MyTotalMoney");
		a.WaitFor(Money("3"), 20, "Canvas/OpponentPanels/Player2/TotalMoney");
		string aTable = a.Show(T.TrimEnd('/'));
		Assert.DoesNotContain("PayRentMoneyPanel", aTable);
		Assert.DoesNotContain("Dark green 3", a.Show(T + "PropertyArea"));
		Assert.Contains(Money("0"), a.Show(T + "MyTotalMoney"));
	}

	/// <summary>Seed 42, three players: P1 holds Its my birthday, P2 banks Money 2, P3 banks Money 1. Neither pays by
	/// hand: each pays automatically, one after the other under the room's lock, and P3 pays the 1 M it has.</summary>
	[Fact]
	public void AutomaticPaymentsTakeTheLockOneAtATime()
	{
		using var table = new Table(1, 1, 42, 3);
		Player a = table.P[0], b = table.P[1], c = table.P[2];
		Pass(a);
		MyTurn(b, 7);
		Play(b, "Money 2", "M");
		Pass(b);
		MyTurn(c, 7);
		Play(c, "Money 1", "M");
		Pass(c);
		MyTurn(a, 9);
		Play(a, "Its my birthday", "ActionCardArea");
		b.WaitFor("Give 2 M for BirthDay", 20, T.TrimEnd('/'));
		c.WaitFor("Give 2 M for BirthDay", 20, T.TrimEnd('/'));

		a.WaitFor(Money("3"), 60, T + "MyTotalMoney");
		Assert.Contains(Money("0"), b.Show(T + "MyTotalMoney"));
		Assert.Contains(Money("0"), c.Show(T + "MyTotalMoney"));
		b.WaitFor(Money("3"), 20, "Canvas/OpponentPanels/Player1/TotalMoney");
		c.WaitFor(Money("3"), 20, "Canvas/OpponentPanels/Player1/TotalMoney");
		// Every client saw the lock taken by one payer at a time and given back.
		foreach (Player p in table.P)
		{
			p.Do("wait 1");
			string holders = string.Join(",", Regex.Matches(File.ReadAllText(Path.Combine(p.Profile, "player.log")),
				@"UIHandlerFirebase lockPlayerId >> (\S*)").Select(m => m.Groups[1].Value));
			Assert.Equal(",P2,,P3,", holders);
		}
	}

	/// <summary>Seed 244: P1 Violet 1, Dark blue 2, Yellow 2, Monopoly deal, Green 2; P2 Charity donation, Dark green 2,
	/// Sly deal, Purple 2, Dark green 3. P1's Monopoly deal finds no property and comes back; P2's Sly deal takes the
	/// yellow property P1 then lays down.</summary>
	[Fact]
	public void SlyDealTakesThePropertyAndADealWithoutPropertyComesBack()
	{
		using var table = new Table(0, 2, 244, 2);
		Player a = table.P[0], b = table.P[1];
		Play(a, "Monopoly deal", "ActionCardArea");
		a.WaitFor("Chosen opponent has no property cards to use your action.", 10, T.TrimEnd('/'));
		Card(a, "Monopoly deal");
		Play(a, "Yellow 2", T + "HitAreaP/Spot0");
		Pass(a);
		MyTurn(b, 7);
		Play(b, "Sly deal", "ActionCardArea");
		a.WaitFor("has used Sly Deal on you.", 20, T + "MsgBoxes");

		b.WaitFor("OppPropertyPanel", 40, T.TrimEnd('/'));
		b.Do("wait 0.3");
		Click(b, "OppPropertyPanel/Slots/Slot0/Yellow 2(Clone)");
		Click(b, "SubSetPanel/Container/Yellow 2(Clone)/btnGiveBackToPropertyPile");
		Assert.Contains("Yellow 2", b.Show(T + "PropertyArea"));
		a.WaitFor(Money("3"), 20, "Canvas/OpponentPanels/Player2/TotalProperty");
		Assert.DoesNotContain("Yellow 2", a.Show(T + "PropertyArea"));
	}

	/// <summary>Seed 433: P1 Just say no, Joker deal, joker, No properties, Traffic fine (+ Money 2, Play again); P2
	/// Powerful no, Forced deal, Its my birthday, Money 5, Red 3. P2 charges its birthday, P1 answers Just say no.</summary>
	static (Table, Player, Player) BirthdayAnsweredWithJustSayNo()
	{
		var table = new Table(0, 2, 433, 2);
		Player a = table.P[0], b = table.P[1];
		Play(a, "Money 2", "M");
		Pass(a);
		MyTurn(b, 7);
		Play(b, "Its my birthday", "ActionCardArea");
		a.WaitFor("Give 2 M for BirthDay", 20, T.TrimEnd('/'));
		a.Do("click " + Card(a, "Just say no") + "/btnPlayNow");
		b.WaitFor("has placed Just Say No card.", 20, T + "MsgBoxes");
		return (table, a, b);
	}

	[Fact]
	public void JustSayNoCancelsTheCharge()
	{
		var (table, a, b) = BirthdayAnsweredWithJustSayNo();
		using (table)
		{
			Assert.DoesNotContain("PayRentMoneyPanel", a.Show(T.TrimEnd('/')));
			// Past the automatic payment: nothing was paid, and the lock the payment took is free again.
			a.Do("wait 12");
			Assert.Contains(Money("2"), a.Show(T + "MyTotalMoney"));
			Assert.Contains(Money("0"), b.Show(T + "MyTotalMoney"));
			Assert.Contains(Money("2"), b.Show("Canvas/OpponentPanels/Player1/TotalMoney"));
			Assert.EndsWith("UIHandlerFirebase lockPlayerId >> ", File.ReadAllLines(Path.Combine(b.Profile, "player.log"))
				.Last(l => l.StartsWith("UIHandlerFirebase lockPlayerId")));
		}
	}

	[Fact]
	public void PowerfulNoAgainstJustSayNoLetsTheChargeStand()
	{
		var (table, a, b) = BirthdayAnsweredWithJustSayNo();
		using (table)
		{
			b.Do("click " + Card(b, "Powerful no") + "/btnPlayNow");
			a.WaitFor("has placed Powerful No card.", 20, T + "MsgBoxes");
			a.WaitFor("Give 2 M for BirthDay", 20, T.TrimEnd('/'));
			b.WaitFor(Money("2"), 30, T + "MyTotalMoney");
			a.WaitFor(Money("0"), 20, T + "MyTotalMoney");
			a.WaitFor(Money("2"), 20, "Canvas/OpponentPanels/Player2/TotalMoney");
		}
	}

	/// <summary>Seed 495: P1 Yellow 2, Light blue 3, Card thief, Violet 2, Debt collector; P2 Orange 3, Traffic fine,
	/// Take a nap, Dark green 1, Play once (+ Church, Purple 2). P1's Card thief takes Dark green 1 (P1's seeded
	/// draw); P2's Take a nap makes P1 miss its next turn, and its draw.</summary>
	[Fact]
	public void CardThiefTakesACardAndTakeANapSkipsATurn()
	{
		using var table = new Table(0, 2, 495, 2);
		Player a = table.P[0], b = table.P[1];
		Play(a, "Card thief", "ActionCardArea");
		b.WaitFor("has placed Card thief card.", 20, T + "MsgBoxes");
		Card(a, "Dark green 1");
		for (int i = 0; i < 50 && b.Show(T + "MyHand").Contains("Dark green 1"); i++) b.Do("wait 0.2");
		Assert.Equal(4, HandSize(b));
		Assert.DoesNotContain("Dark green 1", b.Show(T + "MyHand"));
		// The stolen card is in the thief's hand and nowhere else in its scene.
		Assert.Single(Regex.Matches(a.Show(), @"^\s*Dark green 1\(Clone\)", RegexOptions.Multiline));
		Pass(a);

		MyTurn(b, 6);
		Play(b, "Take a nap", "ActionCardArea");
		a.WaitFor("has placed Take A Nap card.", 20, T + "MsgBoxes");
		Pass(b);
		MyTurn(b, 7);
		Assert.DoesNotContain("PassButton", a.Show(T.TrimEnd('/')));
		Assert.Equal(7, HandSize(a));
	}

	/// <summary>Seed 830: P1 Yellow 3, Just say no; P2 Sly deal and draws Powerful no. P2's Sly deal,
	/// P1's Just say no, P2's Powerful no: P1, the target, sees the Powerful no and P2 takes the card; on P1's next turn
	/// P2's properties offer P1 nothing to take.</summary>
	[Fact]
	public void PowerfulNoAgainstJustSayNoLetsTheSlyDealStandOnTheTargetsClientToo()
	{
		using var table = new Table(0, 2, 830, 2);
		Player a = table.P[0], b = table.P[1];
		Play(a, "Yellow 3", T + "HitAreaP/Spot0");
		Pass(a);
		MyTurn(b, 7);
		Play(b, "Sly deal", "ActionCardArea");
		a.WaitFor("has used Sly Deal on you.", 20, T + "MsgBoxes");
		a.Do("click " + Card(a, "Just say no") + "/btnPlayNow");
		b.WaitFor("has placed Just Say No card.", 20, T + "MsgBoxes");
		b.Do("click " + Card(b, "Powerful no") + "/btnPlayNow");
		a.WaitFor("has placed Powerful No card.", 20, T + "MsgBoxes");

		b.WaitFor("OppPropertyPanel", 40, T.TrimEnd('/'));
		b.Do("wait 0.3");
		Click(b, "OppPropertyPanel/Slots/Slot0/Yellow 3(Clone)");
		Click(b, "SubSetPanel/Container/Yellow 3(Clone)/btnGiveBackToPropertyPile");
		a.WaitFor(Money("3"), 20, "Canvas/OpponentPanels/Player2/TotalProperty");
		Pass(b);
		MyTurn(a, 7);
		a.Do("click Canvas/OpponentPanels/Player2/PropertyInfo");
		a.Do("wait 0.3");
		Click(a, "OppPropertyPanel/Slots/Slot0/Yellow 3(Clone)");
		Assert.DoesNotContain("btnGiveBackToPropertyPile", a.Show(T + "SubSetPanel"));
	}
}
