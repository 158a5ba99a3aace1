// Stand-in for Facebook sign-in (the Facebook SDK's login dialog): the player's --facebook NAME,EMAIL setting plays the user.
using System;
using System.Security.Cryptography;
using System.Text;
using StandIn;

namespace FacebookStandIn
{
	/// <summary>The signed-in Facebook user as the app sees it.</summary>
	public class FacebookUser
	{
		/// <summary>Numeric app-scoped id, stable for the same email.</summary>
		public string Id;
		public string Name;
		public string Email;
		/// <summary>Profile picture URL: empty, the stand-in has none.</summary>
		public string PictureUrl = "";
	}

	public static class FacebookSignIn
	{
		/// <summary>The user signed in now, null when signed out.</summary>
		public static FacebookUser CurrentUser { get; private set; }

		/// <summary>
		/// Opens the login dialog, which the identity of Host.Facebook ("NAME,EMAIL") accepts; without it the dialog is
		/// cancelled. The callback gets the user, or null when cancelled, at once on the caller's (main) thread.
		/// </summary>
		public static void LogIn(Action<FacebookUser> callback)
		{
			string identity = Host.Facebook;
			int comma = identity == null ? -1 : identity.LastIndexOf(',');
			if (comma <= 0 || comma == identity.Length - 1)
			{
				CurrentUser = null;
			}
			else
			{
				string email = identity.Substring(comma + 1).Trim();
				byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(email.ToLowerInvariant()));
				CurrentUser = new FacebookUser
				{
					Id = "10" + (BitConverter.ToUInt64(hash, 0) % 10000000000000UL).ToString("D13"),
					Name = identity.Substring(0, comma).Trim(),
					Email = email,
				};
			}
			if (callback != null)
				callback(CurrentUser);
		}

		public static void LogOut()
		{
			CurrentUser = null;
		}
	}
}
