/*
 * Connects an English button and a Russian button to the shared localization object taken from
 * Boot, so a click reloads that language. It also keeps a serialized list of objects and can show
 * exactly one of them by index. The button handlers are attached in OnSpawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class UILanguage : BaseUI
    {
        [SerializeField]
        private ButtonAdvanced btnEn;

        [SerializeField]
        private ButtonAdvanced btnRu;

        [SerializeField]
        private List<GameObject> active;

        private Localization localization;

        protected override void OnSpawn()
        {
            base.OnSpawn();

            // Cached once at spawn; SwitchLanguage depends on this field, so it must not be called
            // before OnSpawn has run.
            localization = Boot.Localization;

            btnEn.OnClick += delegate
            {
                SwitchLanguage(SystemLanguage.English);
            };

            btnRu.OnClick += delegate
            {
                SwitchLanguage(SystemLanguage.Russian);
            };
        }

        public void SwitchLanguage(SystemLanguage langCode)
        {
            localization.InitLang(langCode);
        }

        /// <summary>
        /// Shows only the entry at index and hides all the others. An index outside the list, such
        /// as -1, hides every entry.
        /// </summary>
        public void ActiveShow(int index)
        {
            for (int i=0; i<active.Count; i++)
            {
                if(i == index)
                {
                    active[i].SetActive(true);
                }
                else
                {
                    active[i].SetActive(false);
                }
            }
        }
    }
}
