using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests;

/// <summary>
/// Deals and counters at a 1on1 table that ActionCardTests does not take: Deal breaker and Merchant deal, You pay not
/// me and Give me the change answered No. P1 (seated first) deals with its --seed, P2 plays with --seed 2.
/// </summary>
public class ActionCardDealTests
{
	const string T = "Canvas/GameScene/";

	static (Backend, Player, Player) Table(int seed, int speed)
	{
		var backend = new Backend();
		var p = new[] { seed, 2 }.Select(s => ScreenTests.GuestAtHome(backend, "--seed " + s + " --speed " + speed)).ToArray();
		foreach (Player x in p)
		{
			x.Do("call Home.click_gameOpt 0");
			x.Do("wait 0.3");
			x.Do("click Canvas/HomeScene/SubGameOption/Tables/GameOptionButtons(Clone)");
		}
		p[0].WaitFor("PassButton [Button]", 60);
		MyTurn(p[0]);
		return (backend, p[0], p[1]);
	}

	/// <summary>The path of the object named name (a clone) under root, once it is there.</summary>
	static string Find(Player p, string root, string name)
	{
		for (int i = 0; i < 100; i++)
		{
			var path = new List<string>();
			foreach (string line in p.Show(root).Split('\n').Skip(1))
			{
				int depth = (line.Length - line.TrimStart().Length) / 2;
				if (depth < 1) continue;
				path = path.Take(depth - 1).Append(Regex.Replace(line.Trim(), @" \[.*$", "")).ToList();
				if (path[^1] == name + "(Clone)") return root + "/" + string.Join("/", path);
			}
			p.Do("wait 0.2");
		}
		throw new Xunit.Sdk.XunitException(name + " never came under " + root + ":\n" + p.Show(root));
	}

	static void Play(Player p, string card, string zone)
	{
		p.Do("drag " + Find(p, T + "MyHand", card) + " " + zone);
		p.Do("wait 1");
	}

	static void Click(Player p, string path)
	{
		p.Do("click " + path);
		p.Do("wait 0.3");
	}

	static void Pass(Player p) => Click(p, T + "PassButton");

	/// <summary>Waits for the player's turn and lets its draw settle.</summary>
	static void MyTurn(Player p)
	{
		p.WaitFor("PassButton [Button]", 60, T.TrimEnd('/'));
		p.Do("wait 1.5");
	}

	/// <summary>Pays the charge on the pay screen with that one bank card.</summary>
	static void PayWith(Player p, string money)
	{
		Click(p, T + "M");
		Click(p, Find(p, T + "MyMoneyPanel/Slots", money));
		Click(p, T + "SubSetPanel/Container/" + money + "(Clone)/btnPay");
		Click(p, T + "PayRentMoneyPanel/Confirm");
	}

	static string Money(string m) => "[Text: \"" + m + " M\"]";

	/// <summary>Seed 270: P1 lays Violet 1 and Violet 2 (a full set) and Light blue 2; P2 banks Money 2, takes the
	/// violet set with Deal breaker and buys Light blue 2 with Merchant deal, paying from its bank.</summary>
	[Fact]
	public void DealBreakerTakesTheSetAndMerchantDealBuysAProperty()
	{
		var (backend, a, b) = Table(270, 2);
		using (backend) using (a) using (b)
		{
			Play(a, "Violet 1", T + "HitAreaP/Spot0");
			Play(a, "Violet 2", T + "HitAreaP/Spot0");
			Play(a, "Light blue 2", T + "HitAreaP/Spot1");
			Pass(a);
			MyTurn(b);
			Play(b, "Money 2", "M");
			Play(b, "Deal breaker", "ActionCardArea");
			a.WaitFor("has used Deal Breaker on you.", 20, T + "MsgBoxes");
			b.WaitFor("OppPropertyPanel", 40, T.TrimEnd('/'));
			b.Do("wait 0.3");
			Click(b, Find(b, T + "OppPropertyPanel/Slots", "Violet 1") + "/btnGiveBackToPropertyPile");
			b.WaitFor("Violet 2", 20, T + "PropertyArea");
			a.WaitFor(Money("4"), 20, "Canvas/OpponentPanels/Player2/TotalProperty");
			b.WaitFor(Money("1"), 20, "Canvas/OpponentPanels/Player1/TotalProperty");
			Assert.DoesNotContain("Violet", a.Show(T + "PropertyArea"));
			b.Do("wait 1");

			Play(b, "Merchant deal", "ActionCardArea");
			a.WaitFor("has used Merchant Deal on you.", 20, T + "MsgBoxes");
			b.WaitFor("OppPropertyPanel", 40, T.TrimEnd('/'));
			b.Do("wait 0.3");
			Click(b, Find(b, T + "OppPropertyPanel/Slots", "Light blue 2"));
			Click(b, T + "SubSetPanel/Container/Light blue 2(Clone)/btnGiveBackToPropertyPile");
			b.WaitFor("Light blue 2", 20, T + "PropertyArea");
			a.WaitFor(Money("2"), 20, T + "MyTotalMoney");
			Assert.DoesNotContain("Light blue 2", a.Show(T + "PropertyArea"));
			b.WaitFor(Money("0"), 20, T + "MyTotalMoney");
			b.WaitFor(Money("2"), 20, "Canvas/OpponentPanels/Player1/TotalMoney");
		}
	}

	/// <summary>Seed 884: P1 Money 5, Violet 1, Its my birthday, Dark green 3, Yellow 1 (+ Rent all colours, Green 3);
	/// P2 Pink 2, You pay not me, Give me the change, Yellow 3, Money 10. P2 turns P1's birthday back with You pay not
	/// me and P1 pays it; later P2 overpays P1's rent with Money 10 and answers No to giving the change.</summary>
	[Fact]
	public void YouPayNotMeTurnsTheChargeAndGiveMeTheChangeAnsweredNoKeepsTheOverpayment()
	{
		var (backend, a, b) = Table(884, 2);
		using (backend) using (a) using (b)
		{
			Play(a, "Money 5", "M");
			Play(a, "Its my birthday", "ActionCardArea");
			b.WaitFor("Give 2 M for BirthDay", 20, T.TrimEnd('/'));
			b.Do("click " + Find(b, T + "MyHand", "You pay not me English") + "/btnPlayNow");
			a.WaitFor("Please give 2 M", 20, T.TrimEnd('/'));
			Assert.DoesNotContain("PayRentMoneyPanel", b.Show(T.TrimEnd('/')));
			PayWith(a, "Money 5");
			b.WaitFor(Money("5"), 20, T + "MyTotalMoney");
			a.WaitFor(Money("0"), 20, T + "MyTotalMoney");
			Play(a, "Violet 1", T + "HitAreaP/Spot0");
			Pass(a);

			MyTurn(b);
			Play(b, "Money 10", "M");
			Pass(b);
			MyTurn(a);
			Play(a, "Rent all colours", "ActionCardArea");
			Click(a, T + "SelectPropertyCardPanel/Set0");
			b.WaitFor("Please give rent 1 M", 20, T.TrimEnd('/'));
			PayWith(b, "Money 10");
			b.WaitFor("Do you want to play give me the change?", 10, T + "YesNoPopup");
			Click(b, T + "YesNoPopup/No");
			a.WaitFor(Money("10"), 20, T + "MyTotalMoney");
			b.WaitFor(Money("5"), 20, T + "MyTotalMoney");
			Assert.DoesNotContain("YesNoPopup", b.Show(T.TrimEnd('/')));
			Assert.DoesNotContain("btnPlayNow", b.Show(T + "MyHand"));
			Find(b, T + "MyHand", "Give me the change");
		}
	}
}
