/*
 * Per-button language selector. Awake hooks the ButtonAdvanced on the same GameObject, and each
 * click then reloads Boot's localization in the serialized language.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UILanguageObject : MonoBehaviour
    {
        [SerializeField]
        private GameObject active;

        [SerializeField]
        private SystemLanguage langCode;

        private ButtonAdvanced btn;

        private void Awake()
        {
            btn = GetComponent<ButtonAdvanced>();
            btn.OnClick += delegate
            {
                SwitchLanguage();
            };
        }

        public void SwitchLanguage()
        {
            Boot.Localization.InitLang(langCode);
        }
    }
}
