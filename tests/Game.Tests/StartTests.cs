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
		string profile = Repo.TempDir();
		File.WriteAllText(Path.Combine(profile, "PlayerPrefs.json"),
			"{\"accessToken\":\"t\",\"uid\":\"9\",\"logInFrom\":\"guest\",\"TutorialShown\":\"y\",\"SystemLanguage\":\"English\"}");
		using var p = new Player(backend, profile);
		p.WaitFor("scene:Home");
	}
}
