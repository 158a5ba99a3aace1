/*
 * Runs the login screen. Start settles the language, shows the tutorial once and, when PlayerPrefs
 * already hold accessToken, uid and logInFrom, goes straight to Home. A user can log in as a guest
 * (socket GUEST_LOGIN), through Facebook (socket REGISTRATION_WITH_FB, once FBscripts has filled
 * the fb fields in Globals) or by email (Firebase Auth, then a read of users/<uid> in the Realtime
 * Database). Each success fills Globals, saves the same three session keys and loads Home. A reply
 * with errorcode "2" sets Globals.errorCode to 2 and reloads Login, whose Start then clears the
 * session and shows the other-device message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using LitJson;

public class Login : MonoBehaviour

{
	/// <summary>
	/// Shared by every Login instance and by the static initializer; it stays UnavailableOther
	/// until Initialize_login_Firebase has checked the dependencies.
	/// </summary>
	static Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
	public bool shouldDeleteCredentials;
	FirebaseAuth auth;
	FirebaseUser user;
	public GameObject transitionObj;
	public InputField userText;
	public InputField pswdText;
	public Text user_id_actual_text;
	public Text msgText;
	public Button loginBtn;
	public Button signupBtn;
	public Button guestLoginBtn;
	public GameObject loadingAnimation;
	public GameObject tutorial;
	JsonData jsonData;
	/// <summary>
	/// Set in Awake, so other scripts can reach the scene's Login from their Start; a later Login's
	/// Awake replaces it.
	/// </summary>
	public static Login _instance;
	/// <summary>
	/// When ticked, Start wipes all PlayerPrefs after the language has been saved, so the saved
	/// language, tutorial flag and session keys are all lost. The language stays in Globals for
	/// this run, and the tutorial shows again because its key is gone.
	/// </summary>
	public bool isNew;

	void Awake ()
	{
		_instance = this; 
	}
	void Start()
	{
		// The spinner stays up until OnSocketConnected hides it.
		loadingAnimation.SetActive (true);
		Initialize_login_Firebase ();
		SocketManager.Initialize (OnSocketConnected);
		Globals.prev_page = "Login";
		
		if (!Sounds._instance.audio.isPlaying) {
			Sounds._instance.gameSoundNotPlay ();
		} 
		// Set to 2 by the reply handlers before they reload this scene. DuplicateLogINProblem
		// deletes the saved session first, so the auto-login check below finds no keys.
		if (Globals.errorCode == 2) {
			DuplicateLogINProblem ();
		} 
		// Only an empty choice is resolved: a saved SystemLanguage wins, otherwise the device
		// language is used and saved. Any value other than Arabic becomes English, so a French
		// device gives English.
		if (Globals.languageChoosen == string.Empty) {
			if (PlayerPrefs.HasKey ("SystemLanguage")) {
				if (PlayerPrefs.GetString ("SystemLanguage") == "Arabic") {
					Globals.languageChoosen = "Arabic";
				} else {
					Globals.languageChoosen = "English";
				}
			} else {
				if (Application.systemLanguage.ToString () == "Arabic") {
					Globals.languageChoosen = "Arabic";
				} else {
					Globals.languageChoosen = "English";
				}
				PlayerPrefs.SetString ("SystemLanguage", Globals.languageChoosen);
				PlayerPrefs.Save ();
			}
		}
		tutorial.SetActive (false);
		if (isNew) {
			PlayerPrefs.DeleteAll ();
		}
		 
		// Only the presence of the key matters. A first run shows the tutorial and stores the
		// flag, so later runs skip it.
		if (PlayerPrefs.HasKey ("TutorialShown") == true) {
		} else {
			Globals.tutorialShown = "y";
			showTutorial ();
		}

		// All three keys must be present. ResetFbData only blanks uid, so that key still counts
		// here.
		if (PlayerPrefs.HasKey ("accessToken") && PlayerPrefs.HasKey ("uid") && PlayerPrefs.HasKey ("logInFrom")) {
			Globals.accessToken = PlayerPrefs.GetString ("accessToken");
			Globals.uid = PlayerPrefs.GetString ("uid");
			Globals.logInFrom = PlayerPrefs.GetString ("logInFrom");
			Globals.directLogin = true;
			// The scene switch happens after this frame, so Start still goes on to RequiredXp.
			SceneManager.LoadScene("Home");
		}
		 
		Globals.RequiredXp();
	}

	/// <summary>
	/// Enables the login buttons only once the socket is up, since the guest and Facebook logins
	/// send their requests over it.
	/// </summary>
	void OnSocketConnected()
	{
		Debug.Log ("Socket Connected......");
		loginBtn.interactable = true;
		signupBtn.interactable = true;
		guestLoginBtn.interactable = true;
		loadingAnimation.SetActive (false);
	}

	/// <summary>
	/// Stores whatever Globals.tutorialShown holds; Start only checks that the TutorialShown key
	/// exists, never its value.
	/// </summary>
	public void showTutorial() {
		Debug.Log ("----------------showTutorial");
		tutorial.SetActive (true);
		PlayerPrefs.SetString ("TutorialShown", Globals.tutorialShown);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// The login methods read the email from user_id_actual_text, not from the input field, so this
	/// must run on each edit.
	/// </summary>
	public void OnValueChanged ()
	{
		user_id_actual_text.text = userText.text;
	}

	/// <summary>
	/// Called from Start when errorCode is 2. The three keys are removed only if all three exist.
	/// errorCode goes back to -1, so the next load of Login does not repeat this.
	/// </summary>
	public void DuplicateLogINProblem ()
	{
		if (PlayerPrefs.HasKey ("accessToken") && PlayerPrefs.HasKey ("uid") && PlayerPrefs.HasKey ("logInFrom")) {
			PlayerPrefs.DeleteKey ("uid");
			PlayerPrefs.DeleteKey ("accessToken");
			PlayerPrefs.DeleteKey ("logInFrom");
		}

		Globals.userProfImgUrl = string.Empty;
		Globals.userProfPic = null;
		// Globals.logInFrom still holds the previous login's source here, so a Facebook session is
		// also logged out there.
		if (Globals.logInFrom == "fb") {
			FBscripts._instance.FBlogout ();
		}
		Globals.errorCode = -1;
		if (Globals.languageChoosen == "Arabic") {
			msgText.text = MyArabicFixer.Fix ("لقد سجلت دخولك بالفعل من جهاز آخر");
		} else {
			msgText.text = "You have logged in with different device!";
		}

	}

	public void press_setting ()
	{
		msgText.text = string.Empty;
		SceneManager.LoadScene ("Settings");

	}

	/// <summary>
	/// Needs the fb fields that FBscripts fills; with no fbId it stops with an error message. The
	/// saved guest uid, or "0" when none was saved, goes in guestId and also becomes Globals.uid.
	/// </summary>
	public void signIn_facebook ()
	{
		 
		loadingAnimation.SetActive (true);
		if (Globals.fbId == string.Empty) {
			loadingAnimation.SetActive (false);
			if (Globals.languageChoosen == "Arabic") {
				msgText.text = MyArabicFixer.Fix ("حصلت مشكلة ، حاول الدخول مرة أخرى");

			} else {
				msgText.text = "Some error occurred! Log in again.";
			}
			return;
		}
		 

		if (PlayerPrefs.HasKey ("uidGuest")) {
			Globals.uid = PlayerPrefs.GetString ("uidGuest");
		} else {
			Globals.uid = "0";
		}

		MiniJsonObject jsonObj = new MiniJsonObject ();
		jsonObj.AddField ("type", "REGISTRATION_WITH_FB");
		jsonObj.AddField ("email", Globals.fbEmail);
		jsonObj.AddField ("facebookId", Globals.fbId);
		jsonObj.AddField ("facebook_image", Globals.fbImgUrl);
		jsonObj.AddField ("name", Globals.fbName);
		jsonObj.AddField ("guestId", Globals.uid);
		Debug.Log (jsonObj.ToString ());
		// The reply goes to LogInWithFacebook.
		SocketManager.Send (jsonObj, LogInWithFacebook);

	}

	public void press_FBLogin ()
	{
		msgText.text = string.Empty;
		FBscripts._instance.FBlogin ();
	}

	/// <summary>
	/// Only copies the typed name into Globals; no login starts here.
	/// </summary>
	public void press_facebookLogin ()
	{
		Globals.userName = user_id_actual_text.text;

	}

	public void press_guestLogin ()
	{
		msgText.text = string.Empty;
		Globals.userName = user_id_actual_text.text;
		loadingAnimation.SetActive (true);

	
		// A saved guest session is reused only when both the guest token and the guest uid are
		// non-empty; otherwise the server is asked for a new guest account.
		Globals.accessTokenGuest=PlayerPrefs.GetString ("accessTokenGuest", string.Empty);
		Globals.uid=PlayerPrefs.GetString ("uidGuest", string.Empty);

		if(Globals.accessTokenGuest.Length>0 && Globals.uid.Length>0)
		{
			Debug.Log ("data guest recieved: ");
			Globals.accessToken = PlayerPrefs.GetString ("accessTokenGuest");
			Globals.logInFrom = "guest";
			// Only logInFrom is written to PlayerPrefs on this path; Globals.accessToken and
			// Globals.uid come from the guest keys.
			PlayerPrefs.SetString ("logInFrom", "guest");
			PlayerPrefs.Save ();
			Globals.directLogin = true;
			SceneManager.LoadScene ("Home");
			 
		}
		else
		{
			MiniJsonObject jsonObj = new MiniJsonObject ();
			jsonObj.AddField ("type", "GUEST_LOGIN");
			SocketManager.Send (jsonObj, RegistrationThroughGuest);
		}
		 
	}

	/// <summary>
	/// Reply to GUEST_LOGIN. errorcode "0" stores the new account, "2" marks a duplicate login, and
	/// any other code just hides the spinner with no message.
	/// </summary>
	void RegistrationThroughGuest (MiniJsonObject msgObj, bool isError)
	{
		if (isError) {
			Debug.Log ("error");
			loadingAnimation.SetActive (false);
		} else {
			if (msgObj.GetField ("errorcode", string.Empty) == "0") {
				Globals.userName = "GUEST";
				Globals.uid = msgObj.GetJsonObject ("data").GetField ("userId", string.Empty);
				Globals.accessToken = msgObj.GetJsonObject ("data").GetField ("accessToken", string.Empty);
				Globals.myCoins = msgObj.GetJsonObject ("data").GetField ("coin", 0);
				Globals.myLevel = msgObj.GetJsonObject ("data").GetField ("label", string.Empty);
				Globals.myCurrentXp = msgObj.GetJsonObject ("data").GetField ("xp", string.Empty);

				Globals.logInFrom = "guest";
				// Kept apart under the guest keys, which press_guestLogin and signIn_facebook read
				// even after another login has overwritten accessToken and uid.
				Globals.accessTokenGuest = Globals.accessToken;
				Globals.uidGuest = Globals.uid;


				PlayerPrefs.SetString ("accessToken", Globals.accessToken);
				PlayerPrefs.Save ();
				PlayerPrefs.SetString ("accessTokenGuest", Globals.accessToken);
				PlayerPrefs.Save ();
				PlayerPrefs.SetString ("uidGuest", Globals.uidGuest);
				PlayerPrefs.Save ();
				PlayerPrefs.SetString ("uid", Globals.uid);
				PlayerPrefs.Save ();
				PlayerPrefs.SetString ("logInFrom", "guest");
				PlayerPrefs.Save ();
				Globals.directLogin = true;
				SceneManager.LoadScene ("Home");
			} else if (msgObj.GetField ("errorcode", string.Empty) == "2") {
				Globals.errorCode = 2;
				SceneManager.LoadScene ("Login");
			}
			loadingAnimation.SetActive (false);
		}
	}
	/// <summary>
	/// Email login. The checks go in order: empty email, invalid email, empty password. Only the
	/// first failing check is shown, so an empty email with an empty password gives just the email
	/// prompt.
	/// </summary>
	public void press_normalLogin ()
	{
		Globals.userName = user_id_actual_text.text;
		bool isValiDEmail = Globals.EmailIsValid (user_id_actual_text.text);

		if (user_id_actual_text.text != string.Empty && pswdText.text != string.Empty && isValiDEmail) {
			loadingAnimation.SetActive (true);
			// The continuation runs on Unity's main thread, as the UI and scene calls inside it need.
			FirebaseAuth.DefaultInstance.SignInWithEmailAndPasswordAsync(user_id_actual_text.text, pswdText.text).ContinueWithOnMainThread(task => {

				// Cancel and fault both end with the same English message, whatever language was
				// chosen.
				if (task.IsCanceled) {
					loadingAnimation.SetActive (false);
					msgText.text = "Login failed";
					Debug.LogError("SignInWithEmailAndPasswordAsync was canceled.");
					return;
				}
				if (task.IsFaulted) {
					loadingAnimation.SetActive (false);
					msgText.text = "Login failed";
					Debug.LogError("SignInWithEmailAndPasswordAsync encountered an error: " + task.Exception);
					return;
				}

				Firebase.Auth.FirebaseUser newUser = task.Result;
				Globals.uid = newUser.UserId;
				// The login completes only after getUserData has read the user's record.
				getUserData(Globals.uid);
				Debug.Log(task.Result);
				Debug.LogFormat("User signed in successfully: {0} ({1})",newUser.DisplayName, newUser.UserId);

			});
			 


			// Cleared at once, before sign-in ends, so a failure message that the continuation
			// sets later is not overwritten.
			msgText.text = string.Empty;

		} else {
			Debug.Log ("=====user_id_actual_text.text>>" + user_id_actual_text.text);
			if (user_id_actual_text.text == string.Empty) {
				if (Globals.languageChoosen == "Arabic") {
					msgText.text = MyArabicFixer.Fix ("البريد الإلكتروني");

				} else {
					msgText.text = "Enter email id";
				}

			} else if (isValiDEmail == false) {

				if (Globals.languageChoosen == "Arabic") {
					msgText.text = MyArabicFixer.Fix ("الرجاء إدخال بريد إلكتروني صالح");

				} else {
					msgText.text = "Enter valid email id";
				}

			} else if (pswdText.text == string.Empty) {
				if (Globals.languageChoosen == "Arabic") {
					msgText.text = MyArabicFixer.Fix ("كلمة المرور");

				} else {
					msgText.text = "Enter password";
				}
			}
		}

	}

	public void press_signUp ()
	{
		SceneManager.LoadScene ("Signup");
	}

	/// <summary>
	/// Shows the placeholder again when the parent's Text child is empty or holds only whitespace.
	/// </summary>
	public void InputFieldFocusOut (Text placeHolder)
	{
		if (placeHolder.transform.parent.FindChild ("Text").GetComponent<Text> ().text.Trim () == string.Empty) {
			placeHolder.enabled = true;
		}
	}

	/// <summary>
	/// Reply to REGISTRATION_WITH_FB. A transport error blanks the saved uid and reloads Login.
	/// errorcode "0" stores the session, "2" marks a duplicate login, and any other code shows the
	/// server's msg.
	/// </summary>
	void LogInWithFacebook (MiniJsonObject msgObj, bool isError)
	{

		if (isError) {
			Debug.Log ("error: ");
			loadingAnimation.SetActive (false);
			ResetFbData ();
			SceneManager.LoadScene ("Login");
		} else {
			Debug.Log ("--- data fb login recieved");

			if (msgObj.GetField ("errorcode", string.Empty) == "0") {
				Globals.userName = msgObj.GetJsonObject ("data").GetField ("name", string.Empty);
				Globals.uid = msgObj.GetJsonObject ("data").GetField ("userId", string.Empty);
				Globals.accessToken = msgObj.GetJsonObject ("data").GetField ("accessToken", string.Empty);
				Globals.myCoins = msgObj.GetJsonObject ("data").GetField ("coin", 0);
				Globals.myLevel = msgObj.GetJsonObject ("data").GetField ("label", string.Empty);
				Globals.myCurrentXp = msgObj.GetJsonObject ("data").GetField ("xp", string.Empty);
				Globals.userProfImgUrl = msgObj.GetJsonObject ("data").GetField ("profilePic", string.Empty);
				Globals.logInFrom = "fb";
				Globals.directLogin = true;
				PlayerPrefs.SetString ("accessToken", Globals.accessToken);
				PlayerPrefs.Save ();
				PlayerPrefs.SetString ("uid", Globals.uid);
				PlayerPrefs.Save ();
				PlayerPrefs.SetString ("logInFrom", "fb");
				PlayerPrefs.Save ();
				SceneManager.LoadScene ("Home");
			} else if (msgObj.GetField ("errorcode", string.Empty) == "2") {
				Globals.errorCode = 2;
				SceneManager.LoadScene ("Login");
			} else {
				ResetFbData ();
				loadingAnimation.SetActive (false);
				msgText.text = msgObj.GetField ("msg", string.Empty);

			}
		}
	}

	/// <summary>
	/// Writes an empty uid rather than deleting the key, so PlayerPrefs.HasKey("uid") stays true.
	/// </summary>
	void ResetFbData ()
	{
		Globals.uid = string.Empty;
		PlayerPrefs.SetString ("uid", Globals.uid);
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// Checks Firebase dependencies and, when they are available, sets the editor database settings
	/// and then calls callback. When they are not, the fix is awaited with ContinueWith, so that
	/// branch and its callback may run off Unity's main thread. If the recheck still fails, only an
	/// error is logged and callback is not called. Start passes no callback.
	/// </summary>
	public static void Initialize_login_Firebase(Action callback = null)
	{
		//check all the dependencies. 
		dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
		if (dependencyStatus != Firebase.DependencyStatus.Available)
		{
			Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
				{
					dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
					if (dependencyStatus == Firebase.DependencyStatus.Available)
					{
						// The same four editor settings are set in both branches.
						FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance,"https://game-project.example/");
						FirebaseEditorExtensions.SetEditorP12FileName(FirebaseApp.DefaultInstance,"service-account.p12");
						FirebaseEditorExtensions.SetEditorServiceAccountEmail(FirebaseApp.DefaultInstance,"client-login@game-project.example");
						FirebaseEditorExtensions.SetEditorP12Password(FirebaseApp.DefaultInstance,"YOUR_P12_PASSWORD");

						if(callback != null)
							callback();
					}
					else
					{
						Debug.LogError(
							"Could not resolve all Firebase dependencies: " + dependencyStatus);
					}
				});
		}
		else
		{
			FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance,"https://game-project.example/");
			FirebaseEditorExtensions.SetEditorP12FileName(FirebaseApp.DefaultInstance,"service-account.p12");
			FirebaseEditorExtensions.SetEditorServiceAccountEmail(FirebaseApp.DefaultInstance,"client-login@game-project.example");
			FirebaseEditorExtensions.SetEditorP12Password(FirebaseApp.DefaultInstance,"YOUR_P12_PASSWORD");

			if(callback != null)
				callback ();
		}
	}

	/// <summary>
	/// Reads users/&lt;uid&gt; from the Realtime Database once. The continuation runs on the main
	/// thread because it touches the UI and loads a scene.
	/// </summary>
	public void getUserData(string uid)
	{
		Debug.Log(string.Format("to the moon and back: {0}", uid));

		Firebase.Database.FirebaseDatabase.DefaultInstance.GetReference("users").Child(uid).GetValueAsync().ContinueWithOnMainThread(
			task => {
				// A failed read, or a user with no record under users, ends the login with its message.
				if (task.IsFaulted || task.IsCanceled || !task.Result.Exists) {
					Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!error");
					loadingAnimation.SetActive (false);
					msgText.text = "Login failed";
				}
				else if (task.IsCompleted) {

					DataSnapshot snapshot = task.Result;
					Debug.Log (string.Format ("~~~~~~~~~~~~~~~~~~~~~~~Do something with snapshot... count: {0}", snapshot.ChildrenCount));
					// The loop logs the record's string fields and leaves accessToken out of the
					// log.
					Dictionary<string, object> dict = snapshot.Value as Dictionary<string, object>;
					foreach (var key in dict.Keys) {
						if (dict [key].GetType () == typeof(string) && key != "accessToken") {
							Debug.Log (string.Format ("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!key: {0}, value: {1}", key, (string)dict [key]));
						}
					}
					// The raw JSON is parsed again, so the fields are read with the same
					// MiniJsonObject calls as the socket replies.
					MiniJsonObject msgObj = new MiniJsonObject (snapshot.GetRawJsonValue ());

					Debug.Log ("Data check >>" + msgObj.GetField ("name", string.Empty));
					Debug.Log ("Data check >>" + msgObj.GetField ("userId", string.Empty));
					Debug.Log ("Data check >>" + msgObj.GetField ("coin", string.Empty));
					//acccess Field through JSON reader(search)
					Globals.userName = msgObj.GetField ("name", string.Empty);
					Globals.accessToken = msgObj.GetField ("accessToken", string.Empty);
					// coin is read as a string here and parsed to an int, while the socket replies
					// read it as a number.
					Globals.myCoins = int.Parse(msgObj.GetField ("coin", string.Empty));
					Globals.myLevel = msgObj.GetField ("label", string.Empty);
					Globals.myCurrentXp = msgObj.GetField ("xp", string.Empty);

					// After this the three session keys are set, so the next Start logs in
					// directly.
					Globals.logInFrom = "email";
					Globals.directLogin = true;
					PlayerPrefs.SetString ("accessToken", Globals.accessToken);
					PlayerPrefs.Save ();
					PlayerPrefs.SetString ("uid", Globals.accessToken);
					PlayerPrefs.Save ();
					PlayerPrefs.SetString ("logInFrom", "email");
					PlayerPrefs.Save ();
					PlayerPrefs.SetString ("uid", Globals.uid);
					PlayerPrefs.Save ();
					SceneManager.LoadScene ("Home");

				}
			});
	}
}
