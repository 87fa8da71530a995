using System;

namespace Battle_Royale
{
	/// <summary>
	/// The PlayFab "Messages" record, read with JsonUtility: the top-player rewards to announce.
	/// </summary>
	[Serializable]
	public class Messages
	{
		public MessageTop[] messagesTops;

		[Serializable]
		public class MessageTop
		{
			public string LocKey;
		}
	}
}
