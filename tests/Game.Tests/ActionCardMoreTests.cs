using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests;

/// <summary>
/// Action cards between players that ActionCardTests leaves out: the turn effects that change draws and moves, and the
/// two-colour rent that charges every opponent. The first player seated is P1, whose --seed deals.
/// </summary>
public class ActionCardMoreTests
{
	const string T = "Canvas/GameScene/";

	/// <summary>The players seated at one table of the mode (0 = 1on1, 1 = 1on2), in seat order; P1's seed deals.</summary>
	static Player[] Table(Backend backend, int mode, int seed, int seats)
	{
		Player[] p = new Player[seats];
		for (int i = 0; i < seats; i++)
			p[i] = ScreenTests.GuestAtHome(backend, "--seed " + (i == 0 ? seed : i + 1) + " --speed 2");
		foreach (Player q in p)
		{
			q.Do("call Home.click_gameOpt " + mode);
			q.Do("wait 0.3");
			q.Do("click Canvas/HomeScene/SubGameOption/Tables/GameOptionButtons(Clone)");
		}
		p[0].WaitFor("PassButton [Button]", 60);
		MyTurn(p[0], 7);
		return p;
	}

	static string Card(Player p, string name)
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

	/// <summary>Plays a card and lets its writes settle, as ActionCardTests does.</summary>
	static void Play(Player p, string card, string zone)
	{
		p.Do("drag " + Card(p, card) + " " + zone);
		p.Do("wait 1");
	}

	static void Click(Player p, string path)
	{
		p.Do("click " + T + path);
		p.Do("wait 0.3");
	}

	static void Pass(Player p)
	{
		p.Do("click " + T + "PassButton");
		p.Do("wait 1");
	}

	static int HandSize(Player p) => Regex.Matches(p.Show(T + "MyHand"), @"^    \S.*\(Clone\)", RegexOptions.Multiline).Count;

	static void MyTurn(Player p, int cards)
	{
		p.WaitFor("PassButton [Button]", 60, T.TrimEnd('/'));
		for (int i = 0; i < 100 && HandSize(p) != cards; i++) p.Do("wait 0.2");
		Assert.Equal(cards, HandSize(p));
		p.Do("wait 1");
	}

	static string Moves(string n) => "MoveCount [Text: \"" + n + "\"]";

	/// <summary>Seed 211: P1 Powerful no, Green light, Dark green 4, Pass go, Church, Debt collector, Dark green 3; P2
	/// holds Play again and draws Reveal the hidden by its turn. Pass go draws two (Its my birthday, Play once), Green
	/// light gives two moves more, Play once leaves P2 one move, Play again gives three and draws two, and Reveal the
	/// hidden shows P2 P1's hand.</summary>
	[Fact]
	public void TurnEffectsChangeDrawsAndMovesAndRevealTheHand()
	{
		using var backend = new Backend();
		Player[] p = Table(backend, 0, 211, 2);
		Player a = p[0], b = p[1];
		using (a) using (b)
		{
			Play(a, "Pass go", "ActionCardArea");
			Assert.Equal(8, HandSize(a));
			Card(a, "Its my birthday");
			Assert.Contains(Moves("2"), a.Show(T + "TopBar"));
			b.WaitFor("Pass go", 20, T + "ActionCardAreaDummy");
			Play(a, "Green light", "ActionCardArea");
			Assert.Contains(Moves("3"), a.Show(T + "TopBar"));
			Play(a, "Play once", "ActionCardArea");
			b.WaitFor("has placed Play Once card.", 20, T + "MsgBoxes");
			Pass(a);

			MyTurn(b, 7);
			// The deck lost the two cards Pass go drew: P2 does not draw them again.
			Assert.DoesNotContain("Its my birthday(Clone)", b.Show(T + "MyHand"));
			Assert.Contains(Moves("1"), b.Show(T + "TopBar"));
			Play(b, "Play again", "ActionCardArea");
			Assert.Contains(Moves("3"), b.Show(T + "TopBar"));
			Assert.Equal(8, HandSize(b));
			a.WaitFor("Play again", 20, T + "ActionCardAreaDummy");

			Play(b, "Reveal the hidden", "ActionCardArea");
			a.WaitFor("has placed Reveal The Hidden card.", 20, T + "MsgBoxes");
			// P1 holds Powerful no, so the hand shows once P1's time to answer is past.
			b.WaitFor("OppPropertyPanel", 30, T.TrimEnd('/'));
			string shown = b.Show(T + "OppPropertyPanel/Slots");
			foreach (string card in new[] { "Powerful no", "Dark green 4", "Church", "Debt collector", "Dark green 3", "Its my birthday" })
				Assert.Contains(card + "(Clone)", shown);
			Assert.Equal(6, Regex.Matches(shown, @"\(Clone\)").Count);
		}
	}

	static string Money(string m) => "[Text: \"" + m + " M\"]";

	/// <summary>Seed 449, three players: P1 banks Money 10, P2 Money 3; P3 lays Brown 1 and plays Rent brown light blue,
	/// which charges both opponents the 1 M rent of the brown set. Both pay by hand, at the same time.</summary>
	[Fact]
	public void TwoColourRentChargesEveryOpponent()
	{
		using var backend = new Backend();
		Player[] p = Table(backend, 1, 449, 3);
		Player a = p[0], b = p[1], c = p[2];
		using (a) using (b) using (c)
		{
			Play(a, "Money 10", "M");
			Pass(a);
			MyTurn(b, 7);
			Play(b, "Money 3", "M");
			Pass(b);
			MyTurn(c, 7);
			Play(c, "Brown 1", T + "HitAreaP/Spot0");
			Play(c, "Rent brown light blue", "ActionCardArea");
			Click(c, "SelectPropertyCardPanel/Set0");

			foreach (var (payer, money) in new[] { (a, "Money 10"), (b, "Money 3") })
			{
				payer.WaitFor("Please give rent 1 M", 20, T.TrimEnd('/'));
				Click(payer, "M");
				Click(payer, "MyMoneyPanel/Slots/Slot0/" + money + "(Clone)");
				Click(payer, "SubSetPanel/Container/" + money + "(Clone)/btnPay");
			}
			Click(a, "PayRentMoneyPanel/Confirm");
			Click(b, "PayRentMoneyPanel/Confirm");

			c.WaitFor(Money("13"), 20, T + "MyTotalMoney");
			a.WaitFor(Money("13"), 20, "Canvas/OpponentPanels/Player3/TotalMoney");
			b.WaitFor(Money("13"), 20, "Canvas/OpponentPanels/Player3/TotalMoney");
			Assert.Contains(Money("0"), a.Show(T + "MyTotalMoney"));
			Assert.Contains(Money("0"), b.Show(T + "MyTotalMoney"));
			Assert.Contains(Money("0"), c.Show("Canvas/OpponentPanels/Player1/TotalMoney"));
			Assert.Contains(Money("0"), c.Show("Canvas/OpponentPanels/Player2/TotalMoney"));
		}
	}
}
