using System.Text.RegularExpressions;
using Xunit;
using static Game.Tests.ActionCardTests;

namespace Game.Tests;

/// <summary>
/// Action cards between players that ActionCardTests leaves out: the turn effects that change draws and moves, and the
/// two-colour rent that charges every opponent. The first player seated is P1, whose --seed deals.
/// </summary>
public class ActionCardMoreTests
{
	const string T = "Canvas/GameScene/";

	static string Moves(string n) => "MoveCount [Text: \"" + n + "\"]";

	/// <summary>Seed 211: P1 Powerful no, Green light, Dark green 4, Pass go, Church, Debt collector, Dark green 3; P2
	/// holds Play again and draws Reveal the hidden by its turn. Pass go draws two (Its my birthday, Play once), Green
	/// light gives two moves more, Play once leaves P2 one move, Play again gives three and draws two, and Reveal the
	/// hidden shows P2 P1's hand.</summary>
	[Fact]
	public void TurnEffectsChangeDrawsAndMovesAndRevealTheHand()
	{
		using var table = new Table(0, 2, 211, 2);
		Player a = table.P[0], b = table.P[1];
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

	/// <summary>Seed 449, three players, from P1's pass: P2 banks Money 3, P3 lays Brown 1 and plays Rent brown light
	/// blue, which charges both opponents the 1 M rent of the brown set.</summary>
	static void BrownRent(Table table)
	{
		Player a = table.P[0], b = table.P[1], c = table.P[2];
		Pass(a);
		MyTurn(b, 7);
		Play(b, "Money 3", "M");
		Pass(b);
		MyTurn(c, 7);
		Play(c, "Brown 1", T + "HitAreaP/Spot0");
		Play(c, "Rent brown light blue", "ActionCardArea");
		Click(c, "SelectPropertyCardPanel/Set0");
	}

	/// <summary>Seed 449, three players: P1 banks Money 10, P2 Money 3; P3 lays Brown 1 and plays Rent brown light blue,
	/// which charges both opponents the 1 M rent of the brown set. Both pay by hand, at the same time.</summary>
	[Fact]
	public void TwoColourRentChargesEveryOpponent()
	{
		using var table = new Table(1, 2, 449, 3);
		Player a = table.P[0], b = table.P[1], c = table.P[2];
		{
			Play(a, "Money 10", "M");
			BrownRent(table);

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

	/// <summary>The brown rent with P1's cards kept in hand. Neither pays by hand: P1, first to pay, has nothing to give
	/// and gives the lock back, and P2 pays next.</summary>
	[Fact]
	public void PayerWithNothingGivesTheLockToTheNext()
	{
		using var table = new Table(1, 2, 449, 3);
		Player b = table.P[1], c = table.P[2];
		BrownRent(table);
		b.WaitFor("Please give rent 1 M", 20, T.TrimEnd('/'));

		c.WaitFor(Money("3"), 30, T + "MyTotalMoney");
		b.WaitFor(Money("0"), 20, T + "MyTotalMoney");
		Assert.DoesNotContain("PayRentMoneyPanel", b.Show(T.TrimEnd('/')));
	}

	/// <summary>Seed 292: P1 Red 1, Money 1, Joker deal, Merchant deal, Light blue 1. P1 banks Money 1 and plays
	/// Merchant deal on P2, who has no property: the card comes back to the hand and the move with it.</summary>
	[Fact]
	public void MerchantDealWithoutPropertyComesBack()
	{
		using var table = new Table(0, 2, 292, 2);
		Player a = table.P[0];
		Play(a, "Money 1", "M");
		Play(a, "Merchant deal", "ActionCardArea");
		a.WaitFor("Chosen opponent has no property cards to use your action.", 10, T.TrimEnd('/'));
		Card(a, "Merchant deal");
		Assert.Contains(Moves("2"), a.Show(T + "TopBar"));
		Assert.DoesNotContain("Merchant deal", a.Show(T + "ActionCardAreaDummy"));
	}

	/// <summary>Seed 5168: P1 Rent all colours, Violet 2, Monopoly deal, Private area (+ Violet 1). P1 lays the violet
	/// set with Private area on it, and on its next turn charges the rent: 2 M for the set and 2 M for Private area.</summary>
	[Fact]
	public void PrivateAreaAddsToTheRent()
	{
		using var table = new Table(0, 2, 5168, 2);
		Player a = table.P[0], b = table.P[1];
		Play(a, "Violet 2", T + "HitAreaP/Spot0");
		Play(a, "Violet 1", T + "HitAreaP/Spot0");
		Play(a, "Private area", T + "HitAreaP/Spot0");
		Pass(a);
		MyTurn(b, 7);
		Pass(b);
		MyTurn(a, 6);
		Play(a, "Rent all colours", "ActionCardArea");
		Click(a, "SelectPropertyCardPanel/Set0");
		b.WaitFor("Please give rent 4 M", 20, T.TrimEnd('/'));
	}
}
