/*
 * Declares an empty UI panel type deriving from BaseUI, adding no members.
 */
namespace Battle_Royale
{
    public class UIIndicators : BaseUI
    {
    }
}
