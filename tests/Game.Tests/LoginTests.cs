using Xunit;

namespace Game.Tests;

/// <summary>The Login and Signup screens against the backend stand-in.</summary>
public class LoginTests
{
	const string Panel = "Canvas/LoginPanel";

	static void LoggedInScreen(Player p) => p.WaitFor("guestLoginBtn [Button]");

	[Fact]
	public void GuestLoginSavesSessionAndNextStartGoesHome()
	{
		using var backend = new Backend();
		string profile;
		using (var p = new Player(backend))
		{
			profile = p.Profile;
			LoggedInScreen(p);
			p.Do("click " + Panel + "/guestLoginBtn");
			p.WaitFor("scene:Home");
		}
		// Started on the same profile, the client finds the saved session and reaches Home with no
		// click.
		using (var again = new Player(backend, profile))
			again.WaitFor("scene:Home");
		Assert.Contains("guest", File.ReadAllText(Path.Combine(profile, "PlayerPrefs.json")));
	}

	[Fact]
	public void FacebookLoginNeedsTheDialogsIdentity()
	{
		using var backend = new Backend();
		using (var cancelled = new Player(backend))
		{
			LoggedInScreen(cancelled);
			cancelled.Do("click " + Panel + "/fbLoginBtn");
			// Without --facebook the sign-in dialog gives no identity, so the client shows the
			// error and stays on Login.
			cancelled.WaitFor("Some error occurred! Log in again.");
			Assert.Equal("Login", cancelled.Scene());
		}
		using var p = new Player(backend, extra: "--facebook \"Alice Smith,alice@example.com\"");
		LoggedInScreen(p);
		p.Do("click " + Panel + "/fbLoginBtn");
		p.WaitFor("scene:Home");
		p.WaitFor("Alice Smith");
	}

	[Fact]
	public void LoginOnAnotherDeviceSendsTheFirstBackToLogin()
	{
		using var backend = new Backend();
		string fb = "--facebook \"Bob,bob@example.com\"";
		using var first = new Player(backend, extra: fb);
		LoggedInScreen(first);
		first.Do("click " + Panel + "/fbLoginBtn");
		first.WaitFor("scene:Home");
		using (var second = new Player(backend, extra: fb))
		{
			LoggedInScreen(second);
			second.Do("click " + Panel + "/fbLoginBtn");
			second.WaitFor("scene:Home");
		}
		// After the second client signs in to the same account, the first one finds out only on
		// its next screen change: opening Settings and coming back shows the message and returns
		// it to Login.
		first.Do("call Home.press_setting");
		first.WaitFor("scene:Settings");
		first.Do("call Settings.press_back");
		first.WaitFor("You have logged in with different device!");
		Assert.Equal("Login", first.Scene());
		// A restart on the first client's profile stays on Login, because its saved session no
		// longer holds.
		first.Dispose();
		using var restarted = new Player(backend, first.Profile);
		restarted.Do("wait 2");
		Assert.Equal("Login", restarted.Scene());
	}

	[Fact]
	public void SignupCreatesTheAccountOnceAndChecksItsFields()
	{
		using var backend = new Backend();
		using var p = new Player(backend);
		LoggedInScreen(p);
		p.Do("click " + Panel + "/signupBtn");
		p.WaitFor("scene:Signup");
		const string S = "Canvas/SignupPanel";
		// Registering with every field empty stops at the first check, the user name.
		p.Do("click " + S + "/registerBtn");
		Assert.Contains("Enter user name", p.Show());
		p.Do("type " + S + "/userName Carol");
		p.Do("type " + S + "/userEmailId carol@example.com");
		p.Do("type " + S + "/password secret1");
		p.Do("type " + S + "/Confirm password secret1");
		p.Do("click " + S + "/registerBtn");
		p.WaitFor("msgBox");
		p.Do("click " + S + "/msgBox/okBtn");
		p.WaitFor("scene:Login");

		// A second signup with the same email but a new name is refused with a message containing
		// "already", and the screen stays on Signup.
		p.Do("click " + Panel + "/signupBtn");
		p.WaitFor("scene:Signup");
		p.Do("type " + S + "/userName Carol2");
		p.Do("type " + S + "/userEmailId carol@example.com");
		p.Do("type " + S + "/password secret2");
		p.Do("type " + S + "/Confirm password secret2");
		p.Do("click " + S + "/registerBtn");
		p.WaitFor("already");
		Assert.Equal("Signup", p.Scene());
	}

	[Fact]
	public void SignupRefusesAShortOrUnmatchedPassword()
	{
		using var backend = new Backend();
		using var p = new Player(backend);
		LoggedInScreen(p);
		p.Do("click " + Panel + "/signupBtn");
		p.WaitFor("scene:Signup");
		const string S = "Canvas/SignupPanel";
		p.Do("type " + S + "/userName Hal");
		p.Do("type " + S + "/userEmailId hal@example.com");
		// Three characters falls below the 6 to 12 range, which is checked first.
		p.Do("type " + S + "/password abc");
		p.Do("type " + S + "/Confirm password abc");
		p.Do("click " + S + "/registerBtn");
		p.Do("wait 1");
		Assert.Contains("Password length should be within 6 to 12", p.Show(S + "/msgTxt"));
		p.Do("type " + S + "/password secret1");
		p.Do("type " + S + "/Confirm password secret2");
		p.Do("click " + S + "/registerBtn");
		p.Do("wait 1");
		Assert.Contains("Confirm password does not match", p.Show(S + "/msgTxt"));
		Assert.DoesNotContain("msgBox", p.Show());
		// No REGISTRATION_WITH_EP line in the log shows that neither bad form sent a request.
		Assert.DoesNotContain("REGISTRATION_WITH_EP", File.ReadAllText(Path.Combine(p.Profile, "player.log")));
	}
}

/// <summary>Email sign-in through the Firebase stand-in.</summary>
public class EmailLoginTests
{
	const string Panel = "Canvas/LoginPanel";
	const string S = "Canvas/SignupPanel";

	internal static void SignUp(Player p, string name, string email, string password)
	{
		// Leaves the player back on Login with its buttons ready for a Login call.
		p.WaitFor("guestLoginBtn [Button]");
		p.Do("click " + Panel + "/signupBtn");
		p.WaitFor("scene:Signup");
		p.Do("type " + S + "/userName " + name);
		p.Do("type " + S + "/userEmailId " + email);
		p.Do("type " + S + "/password " + password);
		p.Do("type " + S + "/Confirm password " + password);
		p.Do("click " + S + "/registerBtn");
		p.WaitFor("msgBox");
		p.Do("click " + S + "/msgBox/okBtn");
		p.WaitFor("scene:Login");
		p.WaitFor("guestLoginBtn [Button]");
	}

	internal static string Login(Player p, string email, string password)
	{
		p.Do("type " + Panel + "/userText " + email);
		p.Do("type " + Panel + "/pswdText " + password);
		p.Do("click " + Panel + "/loginBtn");
		// Login allows one second for the answer before returning the whole tree, so callers wait
		// longer for any scene change.
		p.Do("wait 1");
		return p.Show();
	}

	[Fact]
	public void SignedUpAccountLogsInWithItsPassword()
	{
		using var backend = new Backend();
		using var p = new Player(backend);
		SignUp(p, "Dana", "dana@example.com", "pw1234");
		Login(p, "dana@example.com", "pw1234");
		p.WaitFor("scene:Home");
		p.WaitFor("Dana");
		p.WaitFor("1000");
		Assert.Contains("\"logInFrom\": \"email\"", File.ReadAllText(Path.Combine(p.Profile, "PlayerPrefs.json")));
	}

	[Fact]
	public void BadCredentialsAreRefusedWithTheirMessage()
	{
		using var backend = new Backend();
		using var p = new Player(backend);
		SignUp(p, "Eli", "eli@example.com", "right1");
		Assert.Contains("Login failed", Login(p, "eli@example.com", "wrong1"));
		// An empty email, an email without @ and an empty password each get their own message, and
		// the scene does not change.
		Assert.Contains("Enter email id", Login(p, "", "x"));
		Assert.Contains("Enter valid email id", Login(p, "eli-at-example", "x"));
		Assert.Contains("Enter password", Login(p, "eli@example.com", ""));
		Assert.Equal("Login", p.Scene());
	}

	[Fact]
	public void AccountWithoutItsRecordIsRefusedWithTheMessage()
	{
		using var backend = new Backend();
		using var p = new Player(backend);
		SignUp(p, "Ivy", "ivy@example.com", "ivy123");
		using var http = new System.Net.Http.HttpClient();
		// Signs in directly over HTTP only to learn the account's uid.
		var signin = http.PostAsync(backend.Url + "/firebase/auth/signin", new System.Net.Http.StringContent(
			"{\"email\":\"ivy@example.com\",\"password\":\"ivy123\"}")).Result.Content.ReadAsStringAsync().Result;
		string uid = System.Text.Json.JsonDocument.Parse(signin).RootElement.GetProperty("uid").GetString();
		// The account's record under users is removed, as a database client would.
		using var db = new System.Net.WebSockets.ClientWebSocket();
		db.ConnectAsync(new Uri(backend.Url.Replace("http:", "ws:") + "/firebase/db"), default).Wait();
		// Setting users/uid to null removes the account's record; reading one reply waits for the
		// server's answer before the client logs in.
		db.SendAsync(System.Text.Encoding.UTF8.GetBytes("{\"id\":1,\"op\":\"set\",\"path\":\"users/" + uid + "\",\"value\":null}"),
			System.Net.WebSockets.WebSocketMessageType.Text, true, default).Wait();
		db.ReceiveAsync(new byte[1024], default).Wait();
		Login(p, "ivy@example.com", "ivy123");
		string screen = p.WaitFor("Login failed", path: Panel);
		// The failure must also end the loading animation.
		Assert.DoesNotContain("loadingAnimation", screen);
		Assert.Equal("Login", p.Scene());
	}
}
