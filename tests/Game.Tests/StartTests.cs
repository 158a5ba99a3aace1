/*
 * Starts the client on new and prepared profiles and checks where it lands: Login with a one-time
 * tutorial, Home from a saved session, and a single Admanager object after a scene round trip.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests;

/// <summary>Starting the app: the Login screen on a new profile, and a saved session.</summary>
public class StartTests
{
	[Fact]
	public void NewProfileShowsTheTutorialOnceAndSavesTheLanguage()
	{
		using var backend = new Backend();
		string profile;
		using (var p = new Player(backend))
		{
			profile = p.Profile;
			Assert.Equal("Login", p.Scene());
			string screen = p.Show();
			Assert.Contains("    tutorial", screen);
			Assert.Contains("guestLoginBtn", screen);
		}
		string prefs = File.ReadAllText(Path.Combine(profile, "PlayerPrefs.json"));
		// Spaces are stripped so the language entry matches however the JSON is spaced.
		Assert.Contains("\"SystemLanguage\":\"English\"", prefs.Replace(" ", ""));
		Assert.Contains("TutorialShown", prefs);
		using var again = new Player(backend, profile);
		Assert.Equal("Login", again.Scene());
		Assert.DoesNotContain("tutorial", again.Show());
	}

	[Fact]
	public void SavedSessionGoesStraightHome()
	{
		using var backend = new Backend();
		// A fresh folder seeded with session entries before the Player starts must skip Login
		// entirely.
		string profile = Repo.TempDir();
		File.WriteAllText(Path.Combine(profile, "PlayerPrefs.json"),
			"{\"accessToken\":\"t\",\"uid\":\"9\",\"logInFrom\":\"guest\",\"TutorialShown\":\"y\",\"SystemLanguage\":\"English\"}");
		using var p = new Player(backend, profile);
		p.WaitFor("scene:Home");
	}

	[Fact]
	public void TheAdManagerStaysOnceAcrossScenes()
	{
		using var backend = new Backend();
		using var p = new Player(backend);
		p.WaitFor("guestLoginBtn [Button]");
		// Multiline anchors count lines holding exactly Admanager, allowing a trailing carriage
		// return, so a second copy after returning to Login would fail.
		Assert.Single(Regex.Matches(p.Show(), "^Admanager\r?$", RegexOptions.Multiline));
		p.Do("click Canvas/LoginPanel/guestLoginBtn");
		p.WaitFor("scene:Home");
		p.Do("call Home.press_profile");
		p.WaitFor("scene:Profile");
		p.Do("click Canvas/logoutBtn");
		p.WaitFor("scene:Login");
		p.Do("wait 1");
		Assert.Single(Regex.Matches(p.Show(), "^Admanager\r?$", RegexOptions.Multiline));
	}
}
