/*
 * Implements ICharacterAutoAim with an UpdateAim that does nothing.
 */
namespace Battle_Royale
{
    public class CharacterAutoAim : ICharacterAutoAim
    {
        public void UpdateAim(){}
    }
}
