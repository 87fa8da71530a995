/*
 * Settings panel that wires the language buttons to the localization service and the social and
 * mail buttons to external pages, and shows the app version. OnInit binds the sensitivity slider,
 * the controller, quality and music buttons to the shared setting values. After each of those
 * button changes it redraws the panel through UpdateState. Labels are filled from localization
 * keys, and ActiveShow picks which of the listed objects is visible.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UISettings : UIPause
    {
        [SerializeField] private ButtonAdvanced btnEn;
        [SerializeField] private ButtonAdvanced btnRu;


        [SerializeField] private ButtonAdvanced btnSp;
        [SerializeField] private ButtonAdvanced btnSpLat;


        [SerializeField] private ButtonAdvanced btnPt;
        [SerializeField] private ButtonAdvanced btnPtBr;
        [SerializeField] private ButtonAdvanced btnFr;
        [SerializeField] private ButtonAdvanced btnDe;
        [SerializeField] private ButtonAdvanced btnJa;
        [SerializeField] private ButtonAdvanced btnKr;
        

        [SerializeField] private ButtonAdvanced btnCn;
        [SerializeField] private ButtonAdvanced btnCnt;



        [SerializeField] private ButtonAdvanced btnVK;
        [SerializeField] private ButtonAdvanced btnFB;
        [SerializeField] private ButtonAdvanced btnMail;



        [SerializeField] private System.Collections.Generic.List<GameObject> active;

        [SerializeField] private Text version;


        protected override void OnSpawn()
        {
            base.OnSpawn();

            // Keeps the labels in step with any later language switch.
            localization.OnLanguageChanged += InitLocalization;

            //En
            btnEn.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.English);
            };
            //Ru
            btnRu.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.Russian);
            };


            //spanish ua
            btnSp.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.SpanishUA);
            };

            //spanish lat
            btnSpLat.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.SpanishLAT);
            };


            //PortuguesePT
            btnPt.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.PortugueseEU);
            };

            //PortugueseBR
            btnPtBr.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.PortugueseBR);
            };

            //French
            btnFr.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.French);
            };

            //Deutsch
            btnDe.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.German);
            };

            //Japanese
            btnJa.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.Japanese);
            };


            //Korean
            btnKr.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.Korean);
            };



            //chinese SwitchLang cn
            btnCn.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.ChineseCN);
            };


            //chinese SwitchLang tw
            btnCnt.OnClick += btn => {

                SwitchLanguage(Localization.PseudoLanguage.ChineseTW);
            };




            // These buttons leave the game to open an external page, or a new mail in the system's
            // mail handler.
            btnFB.OnClick += btn => {

                Application.OpenURL("https://www.facebook.com/ExampleGameStudio/");
            };

            btnVK.OnClick += btn => {

                Application.OpenURL("https://vk.com/examplegamestudio");
            };


            btnMail.OnClick += btn => {

                Application.OpenURL("mailto:support@gamestudio.example");
            };

            // Shows the build's version string from the player settings.
            version.text = Application.version;
        }

        public override void OnInit()
        {
            sensitivityVar = Settings.Inst.Sensitivity;
            controllerVar = Settings.Inst.Controller;
            qualityVar = Settings.Inst.Quality;
            


            sliderSens.value = sensitivityVar.Float;
            // Stored values are clamped to 0..1, the same range UIRotate clamps to when it reads
            // the setting.
            sliderSens.onValueChanged.AddListener(val => sensitivityVar.SetFloat(Mathf.Clamp01(val)));

            // After each controller change, UpdateState redraws the panel from the stored values.
            btnNew.OnClick += btn => {
                controllerVar.SetInt(1);
                UpdateState();
            };
            btnClassic.OnClick += btn => {
                controllerVar.SetInt((int)ControllerType.Classic);
                UpdateState();
            };


            // Quality levels 0, 1 and 2 go with the low, medium and high buttons, as their labels
            // read.
            btnLQ.OnClick += btn =>
            {
                UpdateQuality(0);
            };
            btnMQ.OnClick += btn =>
            {
                UpdateQuality(1);
            };
            btnHQ.OnClick += btn =>
            {
                UpdateQuality(2);
            };


            // The music buttons are optional; each stores the opposite state, so pressing the "on"
            // button turns music off.
            if (MusicOn != null)
            {
                MusicOn.OnClick += (btn) =>
                {
                    Settings.Inst.MusicActive.SetBool(false);
                    UpdateState();
                };
            }


            if (MusicOff != null)
            {
                MusicOff.OnClick += (btn) =>
                {
                    Settings.Inst.MusicActive.SetBool(true);
                    UpdateState();
                };
            }


        }

        /// <summary>
        /// Each label reads its text by key from the current language.
        /// </summary>
        public override void InitLocalization()
        {
            labelSensitivity.text = localization.Get("labelSensitivity");
            labelController.text = localization.Get("labelController");
            labelNew.text = localization.Get("labelNew");
            labelClassic.text = localization.Get("labelClassic");
            labelLow.text = localization.Get("low");
            labelMed.text = localization.Get("medium");
            labelHigh.text = localization.Get("high");
            labelQuality.text = localization.Get("quality");
            labelMusic.text = localization.Get("labelSettingsMusic");
            LanguageText.text = localization.Get("language");
        }
        [Header("Localization")]
        [SerializeField] private Text LanguageText;
        public void SwitchLanguage(Localization.PseudoLanguage langCode)
        {
            localization.InitLang(langCode);
        }

        /// <summary>
        /// Shows only the object at index and hides the rest; an index outside the list hides all
        /// of them.
        /// </summary>
        public void ActiveShow(int index)
        {
            for (int i = 0; i < active.Count; i++)
            {
                if (i == index)
                {
                    active[i].SetActive(true);
                } else
                {
                    active[i].SetActive(false);
                }

            }
        }


        /// <summary>
        /// Hides the banner ad each time the panel is enabled, if an ads manager exists.
        /// </summary>
        private void OnEnable()
        {
            if(Boot.AdsManager != null)
            Boot.AdsManager.HideBanner();
        }

    }
}
