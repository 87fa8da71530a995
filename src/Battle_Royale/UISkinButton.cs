/*
 * A shop tab button for one skin. Init stores the skin's name and icon and whether the profile
 * owns it. Clicking asks the skins UI to switch to that skin, and every skin-change event
 * re-evaluates which state this button shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UISkinButton : UIShopTabButton
    {
        private bool isBought;
        private string skinName;
        private bool _isSelected;
        [SerializeField]
        private GameObject boughtNonSelected;
        [SerializeField]
        private GameObject boughtIcon;


        protected override void Start()
        {
            base.Start();

            Boot.UIRoot.Skins.OnSkinChanged += (string newSkinName) =>
            {
                // The event argument is ignored; each button checks whether its own skin is
                // current.
                if(Boot.UIRoot.Skins.IsCurrentSkin(skinName))
                {
                    this.SetSelected(true);
                }
                else
                {
                    this.SetSelected(false);
                }
            };

            OnClick += (button) =>
            {
                Boot.UIRoot.Skins.SetSkin(skinName);
            };
        }

        public void Init(SkinData skinData)
        {
            skinName = skinData.name;
            icon.sprite = skinData.icon;
            // Ownership is read only here, so the overlays reflect ownership as of the last Init.
            isBought = Boot.Data.Profile.HasSkin(skinName);
            SetSelected(false);
        }

        public override void SetSelected(bool isSelected)
        {
            base.SetSelected(isSelected);
            _isSelected = isSelected;
            // When unselected, the button shows the not-owned overlay or the owned overlay plus
            // bought icon; when selected, all three are hidden.
            nonSelected.gameObject.SetActive(!isSelected && !isBought);
            boughtNonSelected.gameObject.SetActive(!isSelected && isBought);
            boughtIcon.gameObject.SetActive(!isSelected && isBought);
        }
    }
}
