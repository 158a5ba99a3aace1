using Xunit;
using static Game.Tests.ActionCardTests;

namespace Game.Tests;

/// <summary>
/// The room's shared game data that the *_firebase classes write: the player_data write queue and the move log. The
/// first player seated is P1, whose --seed deals.
/// </summary>
public class SharedDataTests
{
	const string T = "Canvas/GameScene/";

	/// <summary>Seed 3: P1 holds Money 10 and draws Money 1 behind it. Banked one right after the other, both moves
	/// reach the other client's move log, P1's player_data writes (the deal, the draw, both banks) run one after another
	/// without an error, and the pass that follows gives P2 the turn.</summary>
	[Fact]
	public void TwoQuickMovesAreBothLoggedAndWrittenInTurn()
	{
		using var table = new Table(0, 2, 3, 2);
		Player a = table.P[0], b = table.P[1];
		// Money 1 goes first, so Money 10 keeps its slot: both moves come within one frame.
		string money1 = Card(a, "Money 1"), money10 = Card(a, "Money 10");
		a.Do("drag " + money1 + " M");
		a.Do("drag " + money10 + " M");
		b.WaitFor(Money("11"), 20, "Canvas/OpponentPanels/Player1/TotalMoney");
		string log = b.WaitFor("put in the bank 10M", 20, T + "MoveLog");
		Assert.Contains("put in the bank 1M", log);
		for (int i = 0; i < 50 && a.Show(T.TrimEnd('/')).Contains("LoaderObj"); i++) a.Do("wait 0.2");
		Pass(a);
		MyTurn(b, 7);
		Assert.DoesNotContain("at PlayerData_firebase", File.ReadAllText(Path.Combine(a.Profile, "player.log")));
	}

	/// <summary>Seed 211: P1 plays Pass go (id 44), which draws Play once (60), then Green light (54) and Play once one
	/// right after the other: each played card goes once under the deck on the server.</summary>
	[Fact]
	public void TwoActionCardsPlayedAtOnceBothGoUnderTheDeck()
	{
		using var table = new Table(0, 2, 211, 2);
		Player a = table.P[0];
		Play(a, "Pass go", "ActionCardArea");
		a.Do("drag " + Card(a, "Green light") + " ActionCardArea");
		a.Do("drag " + Card(a, "Play once") + " ActionCardArea");
		int[] deck = null;
		for (int i = 0; i < 50 && (deck == null || deck[^1] != 60); i++)
		{
			a.Do("wait 0.2");
			deck = LeaveTests.Room(table.Backend, "deck").GetProperty("deck").EnumerateArray().Select(c => c.GetProperty("id").GetInt32()).ToArray();
		}
		Assert.Equal(new[] { 44, 54, 60 }, deck.TakeLast(3));
	}
}
