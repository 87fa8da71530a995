/*
 * Shared base for game mode handlers. Each mode supplies its map index, kill reward, mode id and
 * end-of-round reward. The base computes the kill reward and forwards deaths to a callback set
 * through Set. Set must be called before deaths arrive; without it HandleDeath does nothing.
 */
using System;

namespace Battle_Royale
{
    public abstract class GameModeHandlerBase : IGameModeHandler
    {
        public abstract int MapIndex { get; }
        public abstract int RewardForKill { get; }
        public abstract GameMode GameMode { get; }
        public abstract void AddUser(Character character);
        public abstract int GetReward(int targets, int allies, int kills);

        public abstract void Initialize();

        /// <summary>
        /// Linear kill reward: with RewardForKill 10, 3 kills give 30.
        /// </summary>
        public virtual int GetRewardByKill(int kills)
        {
            return RewardForKill*kills;
        }

        /// <summary>
        /// Does nothing by default; the Zombies handler overrides it to change skins.
        /// </summary>
        public virtual void UpdateSkin(Character character)
        {
        }

        protected Action<IAttacker, PlayerData> _handleDead;
        protected Action<IAttacker, PlayerData> _handleReincarnation;

        /// <summary>
        /// Stores the death and reincarnation callbacks for HandleDeath; the base only ever invokes
        /// the death callback.
        /// </summary>
        public virtual void Set(Action<IAttacker, PlayerData> handleDead, Action<IAttacker, PlayerData> handleReincarnation)
        {
            _handleDead = handleDead;
            _handleReincarnation = handleReincarnation;
        }

        public virtual void HandleDeath(IAttacker attacker, PlayerData data)
        {
            if (_handleDead != null)
            {
                _handleDead(attacker, data);
            }
        }

        /// <summary>
        /// False by default; modes that may pick a random map override it.
        /// </summary>
        public virtual bool CanUseRandomMap()
        {
            return false;
        }
    }
}
