/*
 * Black hint overlay holding localized hint and warning texts and a list of hint objects. OnSpawn
 * subscribes InitLocalization to the language-change event. The texts are filled when that event
 * fires or when InitLocalization is called directly. ShowHint turns on one hint picked at random,
 * and HideHints turns them all off.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIBlack : BaseUI
    {
        [Header("Localizaton")]
        [SerializeField] Text LOW_HEALTH;
		[SerializeField] Text TAP_FIRST_AID_KIT;
		[SerializeField] Text TAP_TO_HIJACK;
		[SerializeField] Text HOLD_MOVE;
		[SerializeField] Text WEAPONS_SELECT;
		[SerializeField] Text NEED_SUPPLIES;
		[SerializeField] Text TAP_RADIO;
		[SerializeField] Text TAP_RELOAD;

        [SerializeField] Text TAP_ZOOM;
        [SerializeField] Text TAP_JUMP;
        [SerializeField] Text HOLD_ATTACK;
        [SerializeField] Text YOU_CAN_DISABLE;
        [SerializeField] Text MAP;
        [SerializeField] Text TAP_THE_VEHICLE;
        [SerializeField] Text TRY_AGAIN_IF;
        [SerializeField] Text UPGRADE_TO_INCREASE;

		public List<GameObject> hints = new List<GameObject>();
        Localization localization;
		protected override void OnSpawn()
		{
			base.OnSpawn();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
		}

		/// <summary>
		/// Each Text field gets the string for one fixed key, so a new hint label needs both a
		/// field and a key line here.
		/// </summary>
		public void InitLocalization()
		{
			LOW_HEALTH.text = localization.Get("lowHealth");
			TAP_FIRST_AID_KIT.text = localization.Get("hintFirstAidKit");
			TAP_TO_HIJACK.text = localization.Get("hintHijack");
			HOLD_MOVE.text = localization.Get("hintHoldMove");
			WEAPONS_SELECT.text = localization.Get("hintWeaponsSelect");
			NEED_SUPPLIES.text = localization.Get("hintNeedSupplies");
			TAP_RADIO.text = localization.Get("hintRadio");
			TAP_RELOAD.text = localization.Get("hintReload");

            TAP_ZOOM.text = localization.Get("hintZoom");
            TAP_JUMP.text = localization.Get("hintJump");
            HOLD_ATTACK.text = localization.Get("hintHoldAttack");
            YOU_CAN_DISABLE.text = localization.Get("hintYouCanDisable");
            MAP.text = localization.Get("hintMap");
            TAP_THE_VEHICLE.text = localization.Get("hintVechileToStart");
            TRY_AGAIN_IF.text = localization.Get("hintTryAgainToHijack");
            UPGRADE_TO_INCREASE.text = localization.Get("hintUpgradeToIncrease");
		}

        /// <summary>
        /// The integer overload of Random.Range excludes its maximum, so the index runs from 0 to
        /// hints.Count - 1, and an empty list throws because index 0 is out of range. Other hints
        /// are left as they are, so call HideHints first to show only one.
        /// </summary>
        public void ShowHint() {
			hints [UnityEngine.Random.Range (0, hints.Count)].SetActive (true);
        }

        public void HideHints()
        {
            for (int i = 0; i < hints.Count; i++)
                hints[i].SetActive(false);
        }
	}//Class end
}//Namespace end
