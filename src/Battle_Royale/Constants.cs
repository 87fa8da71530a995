using System.IO;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Fixed names the game uses.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The profile save file, in the persistent data folder (read each time, since the folder
		/// is only known once the application runs).
		/// </summary>
		public static string ProfileFilename
		{
			get { return Path.Combine(Application.persistentDataPath, "profile.dat"); }
		}
	}
}
