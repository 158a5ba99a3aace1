using UnityEngine;
using FacebookStandIn;

/// <summary>
/// Facebook sign-in: fills the Facebook fields of Globals and hands over to Login.signIn_facebook.
/// </summary>
public class FBscripts : MonoBehaviour
{
	public static FBscripts _instance;

	void Awake ()
	{
		_instance = this;
	}

	public void FBlogin ()
	{
		FacebookSignIn.LogIn (OnFacebookLogIn);
	}

	void OnFacebookLogIn (FacebookUser user)
	{
		ClearFbData ();
		if (user != null) {
			Debug.Log ("Facebook login: " + user.Name + " (" + user.Id + ")");
			Globals.fbId = user.Id;
			Globals.fbName = user.Name;
			Globals.fbEmail = user.Email;
			Globals.fbImgUrl = user.PictureUrl;
		} else {
			Debug.Log ("Facebook login cancelled");
		}
		// With the fields left empty, signIn_facebook shows its error.
		Login._instance.signIn_facebook ();
	}

	public void FBlogout ()
	{
		FacebookSignIn.LogOut ();
		ClearFbData ();
	}

	void ClearFbData ()
	{
		Globals.fbId = string.Empty;
		Globals.fbName = string.Empty;
		Globals.fbEmail = string.Empty;
		Globals.fbImgUrl = string.Empty;
	}
}
