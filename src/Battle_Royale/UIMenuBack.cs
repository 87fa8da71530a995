using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Логика кнопки возращения в лендинг.
    /// </summary>
    public class UIMenuBack : BaseUI
    {
        [SerializeField]
        private ButtonAdvanced btnBack;

        /// <summary>
        /// Exposed so other code can subscribe to the back click.
        /// </summary>
        public ButtonAdvanced BtnBack { get { return btnBack; } }

        private void Awake()
        {
        }
    }
}
