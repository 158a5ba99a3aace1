// Stand-in for the Firebase Unity SDK: Firebase.Auth email/password sign-in, against the backend stand-in.
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Auth
{
	public sealed class FirebaseAuth
	{
		public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

		/// <summary>Faults with FirebaseException on an unknown email or a wrong password.</summary>
		public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
		{
			// Unlike the Firebase SDK, signing in here sets no current user on FirebaseAuth; the
			// user only comes back in the result.
			return Task.Run(async () =>
			{
				string body = JsonSerializer.Serialize(new Dictionary<string, string> { ["email"] = email, ["password"] = password });
				using (HttpResponseMessage response = await FirebaseWire.Http.PostAsync(FirebaseWire.BaseUrl + "/firebase/auth/signin",
					new StringContent(body, Encoding.UTF8, "application/json")).ConfigureAwait(false))
				{
					string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						throw new FirebaseException(text.Length > 0 && JsonDocument.Parse(text).RootElement.TryGetProperty("error", out JsonElement e)
							? e.GetString() : "Sign-in failed: " + (int)response.StatusCode);
					JsonElement user = JsonDocument.Parse(text).RootElement;
					return new FirebaseUser(user.GetProperty("uid").GetString(), user.GetProperty("displayName").GetString(), user.GetProperty("email").GetString());
				}
			});
		}
	}

	public sealed class FirebaseUser
	{
		internal FirebaseUser(string userId, string displayName, string email) { UserId = userId; DisplayName = displayName; Email = email; }

		public string UserId { get; private set; }

		public string DisplayName { get; private set; }

		public string Email { get; private set; }
	}
}
