/*
 * Drives the client through the Settings, Profile, Change password and photo picker screens, each
 * test on its own Backend and Player. Guests reach Home through GuestAtHome, and email accounts go
 * through EmailLoginTests' SignUp and Login. Checks read the displayed tree or the profile's
 * player.log and PlayerPrefs.json. Two tests restart a Player on the same profile to check what
 * the first run stored.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests;

/// <summary>Settings, Profile and Change password, reached from Home.</summary>
public class ScreenTests
{
	/// <summary>
	/// Waits for the guest button before clicking it, then for Home, so callers start on the Home
	/// scene; extra is passed on to the Player unchanged.
	/// </summary>
	internal static Player GuestAtHome(Backend backend, string extra = "")
	{
		var p = new Player(backend, extra: extra);
		p.WaitFor("guestLoginBtn [Button]");
		p.Do("click Canvas/LoginPanel/guestLoginBtn");
		p.WaitFor("scene:Home");
		return p;
	}

	/// <summary>
	/// Rereads the whole log each call and counts non-overlapping literal matches, so the
	/// difference between two calls is what was logged in between.
	/// </summary>
	static int Count(Player p, string what) =>
		Regex.Matches(File.ReadAllText(Path.Combine(p.Profile, "player.log")), Regex.Escape(what)).Count;

	[Fact]
	public void SettingsSoundLanguageInstructionsAndLogout()
	{
		using var backend = new Backend();
		using var p = GuestAtHome(backend);
		p.Do("call Home.press_setting");
		p.WaitFor("scene:Settings");
		p.Do("click Canvas/soundBtn");
		p.Do("click Canvas/backBtn");
		p.WaitFor("scene:Home");
		// Taken after the first sound click: reopening Settings must leave the count unchanged,
		// and only after the second click does reopening add to it.
		int effects = Count(p, "PlayOneShot");
		p.Do("call Home.press_setting");
		p.WaitFor("scene:Settings");
		Assert.Equal(effects, Count(p, "PlayOneShot"));
		p.Do("click Canvas/soundBtn");
		p.Do("click Canvas/backBtn");
		p.WaitFor("scene:Home");
		p.Do("call Home.press_setting");
		p.WaitFor("scene:Settings");
		Assert.True(Count(p, "PlayOneShot") > effects);

		// Two music clicks add exactly one menu music line, so only one of the two toggles logs
		// it.
		int music = Count(p, "Sounds: menu music");
		p.Do("click Canvas/musicBtn");
		p.Do("click Canvas/musicBtn");
		Assert.Equal(music + 1, Count(p, "Sounds: menu music"));

		string english = p.Show("Canvas/logoutBtn");
		// Index 1 must both relabel the logout button and be saved to PlayerPrefs.json; index 0
		// later brings back the first label.
		p.Do("type Canvas/languageDropDown 1");
		string arabic = p.Show("Canvas/logoutBtn");
		Assert.NotEqual(english, arabic);
		Assert.Contains("\"SystemLanguage\": \"Arabic\"", File.ReadAllText(Path.Combine(p.Profile, "PlayerPrefs.json")));
		p.Do("click Canvas/instructionBtn");
		string instructions = p.Show("Canvas/instructionPanel");
		// Any character in the Unicode Arabic block, U+0600 to U+06FF, counts as translated
		// instructions.
		Assert.Matches("[\u0600-\u06FF]", instructions);
		p.Do("click Canvas/instructionPanel/closeBtn");
		Assert.DoesNotContain("instructionPanel", p.Show());
		p.Do("type Canvas/languageDropDown 0");
		Assert.Equal(english, p.Show("Canvas/logoutBtn"));

		p.Do("click Canvas/logoutBtn");
		p.WaitFor("scene:Login");
		// Disposed before a second Player starts on the same profile; after two seconds it must
		// still be on Login, so logout left no session to resume.
		p.Dispose();
		using var again = new Player(backend, p.Profile);
		again.Do("wait 2");
		Assert.Equal("Login", again.Scene());
	}

	[Fact]
	public void ProfileShowsTheAccountAndItsTables()
	{
		using var backend = new Backend();
		using var p = GuestAtHome(backend);
		p.Do("call Home.press_profile");
		p.WaitFor("scene:Profile");
		// Waits for the 0/0 text to appear before checking; a guest account gets no
		// change-password button.
		string screen = p.WaitFor("0/0");
		Assert.Contains("GUEST", screen);
		Assert.Contains("1000", screen);
		Assert.DoesNotContain("chngPswrdButton", screen);
		p.Do("click Canvas/logoutBtn");
		p.WaitFor("scene:Login");
	}

	[Fact]
	public void ChangePasswordForAnEmailAccount()
	{
		using var backend = new Backend();
		using var p = new Player(backend);
		EmailLoginTests.SignUp(p, "Fay", "fay@example.com", "old123");
		EmailLoginTests.Login(p, "fay@example.com", "old123");
		p.WaitFor("scene:Home");
		p.Do("call Home.press_profile");
		p.WaitFor("chngPswrdButton");
		p.Do("click Canvas/chngPswrdButton");
		p.WaitFor("scene:ChangePassword");
		p.Do("click Canvas/updateBtn");
		Assert.Contains("Enter password", p.Show("Canvas/commentTxt"));
		p.Do("type Canvas/password new456");
		p.Do("click Canvas/updateBtn");
		Assert.Contains("Confirm your password", p.Show("Canvas/commentTxt"));
		p.Do("type Canvas/Confirm password new456");
		p.Do("click Canvas/updateBtn");
		p.WaitFor("Password changed successfully..");
		p.Do("click Canvas/backBtn");
		p.WaitFor("scene:Profile");
		p.Do("click Canvas/logoutBtn");
		p.WaitFor("scene:Login");
		p.WaitFor("guestLoginBtn [Button]");
		// The old password must now fail and the new one succeed.
		Assert.Contains("Login failed", EmailLoginTests.Login(p, "fay@example.com", "old123"));
		EmailLoginTests.Login(p, "fay@example.com", "new456");
		p.WaitFor("scene:Home");
	}

	[Fact]
	public void PictureFromThePhotoPickerIsStoredAndShownAgain()
	{
		using var backend = new Backend();
		string photo = Path.Combine(Repo.TempDir(), "me.png");
		File.WriteAllBytes(photo, Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
		string profile;
		using (var p = GuestAtHome(backend, "--photo \"" + photo + "\""))
		{
			profile = p.Profile;
			p.Do("call Home.press_profile");
			p.WaitFor("scene:Profile");
			p.Do("click Canvas/profImage");
			p.WaitFor("uploadImagePanel");
			p.Do("click Canvas/uploadImagePanel/chooseBtn");
			p.Do("wait 2");
			Assert.Contains("--- uploaded", File.ReadAllText(Path.Combine(profile, "player.log")));
		}
		// Deleting the log leaves only the restarted run's lines, a run that resumes the session
		// straight to Home and loads the stored picture.
		File.Delete(Path.Combine(profile, "player.log"));
		using var again = new Player(backend, profile);
		again.WaitFor("scene:Home");
		again.Do("wait 2");
		string log = File.ReadAllText(Path.Combine(profile, "player.log"));
		Assert.Contains("profilePics/", log);
		Assert.Contains("--- laoding profile image", log);
	}

	[Fact]
	public void ChangePasswordRefusesAShortOrUnmatchedPassword()
	{
		using var backend = new Backend();
		using var p = new Player(backend);
		EmailLoginTests.SignUp(p, "Gus", "gus@example.com", "old123");
		EmailLoginTests.Login(p, "gus@example.com", "old123");
		p.WaitFor("scene:Home");
		p.Do("call Home.press_profile");
		p.WaitFor("chngPswrdButton");
		p.Do("click Canvas/chngPswrdButton");
		p.WaitFor("scene:ChangePassword");
		// Three characters fall under the six minimum, then equal lengths with differing
		// confirmation are refused; neither may log a change request.
		p.Do("type Canvas/password abc");
		p.Do("type Canvas/Confirm password abc");
		p.Do("click Canvas/updateBtn");
		p.Do("wait 1");
		Assert.Contains("Password length should be within 6 to 12", p.Show("Canvas/commentTxt"));
		p.Do("type Canvas/password new456");
		p.Do("type Canvas/Confirm password new789");
		p.Do("click Canvas/updateBtn");
		p.Do("wait 1");
		Assert.Contains("Confirm password does not match", p.Show("Canvas/commentTxt"));
		Assert.Equal(0, Count(p, "CHANGE_PASSWORD request"));
	}
}
