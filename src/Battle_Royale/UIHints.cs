/*
 * Hint screen that adds nothing to BaseUI.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UIHints : BaseUI
    {
    }
}
