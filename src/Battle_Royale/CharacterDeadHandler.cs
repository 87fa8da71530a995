/*
 * Implements ICharacterDeadHandler, holding an INetGame; OnCharDeath receives the dead character
 * and the killer id and does nothing.
 */
namespace Battle_Royale
{
    public class CharacterDeadHandler : ICharacterDeadHandler
    {
        private readonly INetGame _netGame;

        public CharacterDeadHandler(INetGame netGame)
        {
            _netGame = netGame;
        }

        public void OnCharDeath(Character character, int killer)
        {
        }
    }
}
