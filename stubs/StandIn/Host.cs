// Stand-in: the host's side of the Unity player (settings from the player's command line, the main
// thread and its frame loop). Not part of Unity's API; the other stand-ins and player/ use it.
using System;
using System.Threading.Tasks;

namespace StandIn
{
	public static partial class Host
	{
		/// <summary>Base address of the backend stand-in (player's --server), e.g. http://127.0.0.1:5080.</summary>
		public static string ServerUrl = "http://127.0.0.1:5080";
		/// <summary>The player's profile folder (--profile): PlayerPrefs, persistentDataPath, log.</summary>
		public static string ProfileDir = ".";
		/// <summary>Folder that holds Assets/ (Scenes, Resources).</summary>
		public static string ProjectDir = ".";
		/// <summary>Seed for UnityEngine.Random (--seed), null when not given.</summary>
		public static int? Seed;
		/// <summary>The Facebook identity "NAME,EMAIL" that the sign-in dialog signs in (--facebook), null: cancelled.</summary>
		public static string Facebook;
		/// <summary>The image file that the photo picker hands over (--photo), null: cancelled.</summary>
		public static string Photo;
	}
}
