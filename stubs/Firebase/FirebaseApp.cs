// Stand-in for the Firebase Unity SDK: FirebaseApp, its dependency check and the editor-only settings.
using System;
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
		UnavailableDisabled,
		UnavailableInvalid,
		UnavailableMissing,
		UnavailablePermission,
		UnavailableUpdaterequired,
		UnavailableUpdating,
		UnavailableOther,
	}

	/// <summary>The app; the backend it talks to is StandIn.Host.ServerUrl.</summary>
	public sealed class FirebaseApp
	{
		public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

		public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }

		public static Task FixDependenciesAsync() { return Task.CompletedTask; }
	}

	/// <summary>The error a failed Firebase task carries.</summary>
	public class FirebaseException : Exception
	{
		public FirebaseException(string message) : base(message) { }
	}
}

namespace Firebase.Unity.Editor
{
	/// <summary>Editor-only settings: accepted and ignored (the database address comes from StandIn.Host.ServerUrl).</summary>
	public static class FirebaseEditorExtensions
	{
		public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl) { }
		public static void SetEditorP12FileName(this FirebaseApp app, string p12FileName) { }
		public static void SetEditorServiceAccountEmail(this FirebaseApp app, string email) { }
		public static void SetEditorP12Password(this FirebaseApp app, string password) { }
	}
}
