using System;

namespace Battle_Royale
{
	/// <summary>
	/// Rules of a game mode: rewards, death or reincarnation, skins.
	/// </summary>
	public interface IGameModeHandler
	{
		GameMode GameMode { get; }
		int GetReward(int targets, int allies, int kills);
		int GetRewardByKill(int kills);
		void Set(Action<IAttacker, PlayerData> handleDead, Action<IAttacker, PlayerData> handleReincarnation);
		void HandleDeath(IAttacker attacker, PlayerData data);
		void UpdateSkin(Character character);
	}
}
