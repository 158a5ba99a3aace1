using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests;

/// <summary>Issue 6, the Home lobby: account details, free coins, gift and offer, modes and tables, matchmaking into a game.</summary>
public class LobbyTests
{
	internal const string Lobby = "Canvas/HomeScene";
	internal const string Loader = Lobby + "/LoaderScreen";

	/// <summary>
	/// Rows count from 1: Table(1) is the first GameOptionButtons clone under Tables.
	/// </summary>
	internal static string Table(int row) => Lobby + "/SubGameOption/Tables/GameOptionButtons(Clone)#" + row;

	/// <summary>A player signed in with Facebook as NAME (so that the seats show distinct names), at Home.</summary>
	internal static Player AtHome(Backend backend, string name, string extra = "--speed 4")
	{
		// The --facebook value pairs the name with a lowercased address built from it, so distinct
		// names give distinct identities.
		var p = new Player(backend, extra: extra + " --facebook \"" + name + "," + name.ToLowerInvariant() + "@example.com\"");
		p.WaitFor("fbLoginBtn [Button]");
		p.Do("click Canvas/LoginPanel/fbLoginBtn");
		p.WaitFor("scene:Home");
		p.WaitFor(name, path: Lobby + "/UserName");
		return Ready(p);
	}

	/// <summary>Each player in turn picks the mode's first table; each search is on the server before the next starts, so
	/// the seats follow the order given. Returns once every player shows the game page.</summary>
	internal static void Search(Player[] players, int mode)
	{
		for (int i = 0; i < players.Length; i++)
		{
			// Mode n lists the "1 on n" tables, so three players use mode 2; the short wait lets
			// the list rebuild before the click.
			players[i].Do("click " + Lobby + "/GameOptions/Mode" + mode);
			players[i].Do("wait 0.2");
			players[i].Do("click " + Table(1));
			// Every searcher but the last waits for its loader, which shows its search is under
			// way, so the next one joins after it; the last has no one after it to hold back.
			if (i < players.Length - 1)
				players[i].WaitFor("LoaderBar", path: Lobby);
		}
		foreach (var p in players)
			p.WaitFor("MoveCount", 40, "Canvas");
	}

	/// <summary>Home's Start has listed the tables.</summary>
	internal static Player Ready(Player p)
	{
		p.WaitFor("GameOptionButtons(Clone)", path: Lobby);
		return p;
	}

	internal static int Count(Player p, string what) =>
		Regex.Matches(File.ReadAllText(Path.Combine(p.Profile, "player.log")), Regex.Escape(what)).Count;

	[Fact]
	public void HomeShowsTheAccountFreeCoinsOfferAndGift()
	{
		using var backend = new Backend("--offer 30 --gift 50");
		string profile;
		using (var p = ScreenTests.GuestAtHome(backend, "--speed 4"))
		{
			profile = p.Profile;
			p.WaitFor("GiftPopup(Clone)", path: Lobby);
			string home = p.WaitFor("PickButton [Button]", path: Lobby);
			Assert.Contains("UserName [Text: \"GUEST\"]", home);
			Assert.Contains("Coins [Text: \"1000\"]", home);
			Assert.Contains("XpCount [Text: \"0\"]", home);
			Assert.Contains("XpLevel [Text: \"1\"]", home);
			Assert.Contains("Percentage [Text: \"30\"]", p.Show(Lobby + "/OfferObj"));
			Assert.Equal(1, Count(p, "Ad shown"));
			Assert.Equal(1, Count(p, "--- DownloadImage"));
			Assert.Contains("\"uid\"", File.ReadAllText(Path.Combine(profile, "PlayerPrefs.json")));
			p.Do("click " + Lobby + "/GiftPopup(Clone)/Get");
			p.Do("wait 1");
			Assert.DoesNotContain("GiftPopup", p.Show(Lobby));
			p.Do("click " + Lobby + "/OfferObj");
			p.WaitFor("scene:Store");
		}
		// The server holds the gift: its coins, taken once, and the free-coin timer restarted.
		using var again = new Player(backend, profile, "--speed 4");
		// A restart on the same profile reads the coins back from the server, and neither the gift
		// popup nor the pick button comes back.
		string next = again.WaitFor("Coins [Text: \"1010\"]", path: Lobby);
		Assert.DoesNotContain("GiftPopup", next);
		Assert.DoesNotContain("PickButton", next);
	}

	[Fact]
	public void FullFreeCoinBarIsCollected()
	{
		using var backend = new Backend();
		string profile;
		using (var p = ScreenTests.GuestAtHome(backend, "--speed 4"))
		{
			profile = p.Profile;
			// The free-coin bar starts full at 10, so collecting it turns the guest's 1000 coins
			// into 1010 and empties the bar.
			Assert.Contains("PickUpBarTxt [Text: \"10\"]", p.WaitFor("PickButton [Button]", path: Lobby + "/FreeCoins"));
			p.Do("click " + Lobby + "/FreeCoins/PickButton");
			string home = p.WaitFor("Coins [Text: \"1010\"]", path: Lobby);
			Assert.Contains("PickUpBarTxt [Text: \"0\"]", home);
			Assert.DoesNotContain("PickButton", home);
		}
		// After a restart the pick button is still gone, so the collection was stored.
		using var again = new Player(backend, profile, "--speed 4");
		Assert.DoesNotContain("PickButton", again.WaitFor("Coins [Text: \"1010\"]", path: Lobby));
	}

	[Fact]
	public void EachModeListsItsTablesFromGameData()
	{
		using var backend = new Backend();
		using var p = Ready(ScreenTests.GuestAtHome(backend));
		// Each mode's property in GameData.json holds its table rows at index 1, and each row
		// holds the fee at 1, the reward at 2 and the sets at 3; the listed buttons must show
		// these in order.
		using var data = JsonDocument.Parse(File.ReadAllText(Path.Combine(Repo.Root, "Assets/Resources/GameData.json")));
		string[] modes = { "OneonOne", "OneonTwo", "OneonThree", "OneonFour" };
		for (int m = 0; m < 4; m++)
		{
			p.Do("click " + Lobby + "/GameOptions/Mode" + (m + 1));
			p.Do("wait 0.2");
			string options = p.Show(Lobby + "/SubGameOption");
			Assert.Contains("Title [Text: \"1 on " + (m + 1) + "\"]", options);
			for (int a = 1; a <= 4; a++)
				Assert.Equal(a == m + 1, options.Contains("  Arrow" + a + "\n") || options.Contains("  Arrow" + a + "\r"));
			var rows = data.RootElement.GetProperty(modes[m])[1];
			Assert.Equal(rows.GetArrayLength(), Regex.Matches(options, Regex.Escape("GameOptionButtons(Clone) [Button]")).Count);
			for (int r = 0; r < rows.GetArrayLength(); r++)
			{
				string row = p.Show(Table(r + 1));
				Assert.Contains("Fee [Text: \"$" + rows[r][1] + "\"]", row);
				Assert.Contains("Reward [Text: \"$" + rows[r][2] + "\"]", row);
				Assert.Contains("Sets [Text: \"" + rows[r][3] + "\"]", row);
			}
		}
	}

	[Fact]
	public void TableAboveTheCoinsShowsTheMessageAndSendsNothing()
	{
		using var backend = new Backend();
		using var p = Ready(ScreenTests.GuestAtHome(backend));
		// The third table costs more than a guest's 1000 coins, so the click only shows the
		// message.
		p.Do("click " + Table(3));
		string home = p.Show(Lobby);
		Assert.Contains("You do not have enough coins for this table.", home);
		Assert.DoesNotContain("LoaderScreen", home);
		p.Do("wait 1");
		// No MATCH_MAKING line in the log shows the search never went out.
		Assert.Equal(0, Count(p, "MATCH_MAKING"));
		p.Do("click " + Lobby + "/InsufficientCoinMsg/OK");
		Assert.DoesNotContain("InsufficientCoinMsg", p.Show(Lobby));
	}

	[Fact]
	public void TwoPlayersOnOneOnOneAreSeatedAlike()
	{
		using var backend = new Backend();
		using var ann = AtHome(backend, "Ann");
		using var bob = AtHome(backend, "Bob");
		ann.Do("click " + Table(1));
		Assert.Contains("Cancel [Button]", ann.WaitFor("LoaderBar", path: Lobby));
		bob.Do("click " + Table(1));
		foreach (var p in new[] { ann, bob })
			p.WaitFor("MoveCount", 40, "Canvas");
		// Ann searched first: she is P1 and sees Bob's panel as Player2; Bob is P2 and sees Ann as Player1.
		Assert.Contains("Name [Text: \"Bob\"]", ann.Show("Canvas/OpponentPanels/Player2"));
		Assert.Contains("Name [Text: \"Ann\"]", bob.Show("Canvas/OpponentPanels/Player1"));
		Assert.DoesNotContain("HomeScene", ann.Show("Canvas"));
		ann.WaitFor("PassButton", path: "Canvas");
		Assert.Matches("GameStartApiCall msg: .*\"gameId\":\"game1\"", File.ReadAllText(Path.Combine(ann.Profile, "player.log")));
		Assert.Equal(0, Count(bob, "GameStartApiCall"));
	}

	[Fact]
	public void ThreePlayersOnOneOnTwoAreSeatedAlikeAndPayTheFee()
	{
		using var backend = new Backend();
		using var ann = AtHome(backend, "Ann");
		using var bob = AtHome(backend, "Bob");
		using var cid = AtHome(backend, "Cid");
		Search(new[] { ann, bob, cid }, 2);
		string[] names = { "Ann", "Bob", "Cid" };
		var players = new[] { ann, bob, cid };
		for (int me = 0; me < 3; me++)
		{
			string panels = players[me].Show("Canvas/OpponentPanels");
			for (int other = 0; other < 3; other++)
				if (other != me)
					Assert.Contains("Name [Text: \"" + names[other] + "\"]", players[me].Show("Canvas/OpponentPanels/Player" + (other + 1)));
			// Each player sees the other two under their seat numbers and no panel for its own
			// seat; for example, Bob sees Player1 and Player3 but no Player2.
			Assert.DoesNotContain("Player" + (me + 1), panels);
		}
		// The fee is taken on the client (Lost shows 900 at once) and on the server as the game starts (its 900 after).
		cid.Do("click Canvas/GameScene/TopBar/Close");
		cid.Do("click Canvas/QuitGamePanel(Clone)/Yes");
		cid.WaitFor("scene:Lost");
		// 900 is the 1000 starting coins less this table's fee of 100.
		Assert.Contains("TotalCoinsTxt [Text: \"900\"]", cid.Show("Canvas"));
		// Waits up to 50 steps of 0.2 s for the server's reply in the log; a logged "coin":900
		// then shows the server charged the fee too.
		for (int i = 0; i < 50 && Count(cid, "recieved  from win") == 0; i++) cid.Do("wait 0.2");
		Assert.Contains("\"coin\":900", File.ReadAllText(Path.Combine(cid.Profile, "player.log")));
		Assert.Contains("TotalCoinsTxt [Text: \"900\"]", cid.Show("Canvas"));
		cid.Do("click Canvas/homeBtn");
		cid.WaitFor("scene:Home");
	}

	[Fact]
	public void CancelledSearchLeavesTheRoomAndReturnsHome()
	{
		using var backend = new Backend();
		using var ann = AtHome(backend, "Ann");
		using var bob = AtHome(backend, "Bob");
		ann.Do("click " + Table(1));
		ann.WaitFor("LoaderBar", path: Lobby);
		ann.Do("click " + Loader + "/Cancel");
		ann.Do("wait 1");
		ann.WaitFor("scene:Home");
		Ready(ann);
		// Login is logged once at start and once more as the cancel passes through it on the way
		// back to Home.
		Assert.Equal(2, Count(ann, "Scene Login"));
		// Had the server kept Ann in the room, Bob's search would fill it.
		bob.Do("click " + Table(1));
		// Bob is still searching after 8 s, which shows Ann's seat was freed.
		bob.Do("wait 8");
		Assert.Contains("LoaderBar", bob.Show(Loader));
		Assert.DoesNotContain("GameScene", bob.Show("Canvas"));
	}

	[Fact]
	public void SearchBarRunsAgainFourTimes()
	{
		using var backend = new Backend();
		using var p = Ready(ScreenTests.GuestAtHome(backend, "--speed 30"));
		p.Do("click " + Table(1));
		p.WaitFor("LoaderBar", path: Lobby);
		// At speed 30 the 400 s wait covers every retry: the bar ends five times, for the first
		// run plus four restarts, and then the hard cancel fires once.
		p.Do("wait 400");
		Assert.Equal(5, Count(p, "EndOfLoaderBar EndOfLoaderBar"));
		Assert.Equal(4, Count(p, "CancelTheSearchAndReconnect 22"));
		// After the last retry the hard cancel ends the search: through Login back to Home, the loader gone.
		Assert.Equal(1, Count(p, "Timer end..."));
		Assert.Equal("Home", p.Scene());
		Assert.DoesNotContain("LoaderScreen", Ready(p).Show(Lobby));
		// A second search gets its four retries again, and ends the same way.
		p.Do("click " + Table(1));
		p.Do("wait 400");
		// The log keeps the first search's lines, so these totals are double the first: 8 retries
		// and 2 cancels.
		Assert.Equal(8, Count(p, "CancelTheSearchAndReconnect 22"));
		Assert.Equal(2, Count(p, "Timer end..."));
		Assert.DoesNotContain("LoaderScreen", Ready(p).Show(Lobby));
	}

	[Fact]
	public void LostConnectionHidesTheSearchLoader()
	{
		using var backend = new Backend();
		using var p = Ready(ScreenTests.GuestAtHome(backend, "--speed 4"));
		p.Do("click " + Table(1));
		p.WaitFor("LoaderBar", path: Lobby);
		// Stopping the server mid-search must bring back the mode buttons with the loader hidden;
		// the using disposes it again later, and Backend ignores that second kill.
		backend.Dispose();
		p.Do("wait 2");
		string home = p.Show(Lobby);
		Assert.DoesNotContain("LoaderScreen", home);
		Assert.Contains("GameOptions", home);
	}

	[Fact]
	public void ButtonsOpenSettingsProfileAndStore()
	{
		using var backend = new Backend();
		using var p = Ready(ScreenTests.GuestAtHome(backend));
		// Each screen's back button returns to Home, which must list its buttons again before the
		// next click.
		p.Do("click " + Lobby + "/SettingsButton");
		p.WaitFor("scene:Settings");
		p.Do("click Canvas/backBtn");
		p.WaitFor("scene:Home");
		p.WaitFor("SettingsButton", path: Lobby);
		p.Do("click " + Lobby + "/ProfileButton");
		p.WaitFor("scene:Profile");
		p.Do("click Canvas/backBtn");
		p.WaitFor("scene:Home");
		p.WaitFor("StoreButton", path: Lobby);
		p.Do("click " + Lobby + "/StoreButton");
		p.WaitFor("scene:Store");
	}
}
