/*
 * Slot shop that gives each slot button its index, its price (0 when the profile already owns the
 * slot) and the buy callback. Buying runs the game's purchase with the slot's price. On success it
 * records the slot in the profile and unlocks its button.
 */
using UnityEngine;
using Utils = Battle_Royale.Utils;

namespace Battle_Royale
{
    public class UISlots : BaseUI
    {
        [SerializeField]
        private System.Collections.Generic.List<UISlotShopButton> Slots;

        private Profile _profile;

        private Data _data;

        
        private Localization localization;


        protected override void OnSpawn()
        {
            
            _data = Boot.Data;
            _profile = _data.Profile;

            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;


            Slots.ForEachI((slot, i) =>
            {
                // Prices are looked up by index, so the price list needs at least as many entries
                // as there are buttons.
                slot.Init(_profile.HasSlot(i) ? 0 : _data.Game.slotPrices[i], i, OnBuySlotClick);
                i++;
            });
            
        }

        public void InitLocalization()
        {
        }


        protected void OnBuySlotClick(int i)
        {
            // An owned slot cannot be bought a second time.
            if (_profile.HasSlot(i))
                return; 

            Boot.Game.TryBuy(_data.Game.slotPrices[i], name, () => {
                
                _profile.AddSlot(i);
                // The button of slot i is Slots[i], as Init set them up.
                Slots[i].Unlock();
            });
        }

    }
}
