/*
 * Tab button that forwards clicks from its ButtonAdvanced as its own OnClick event. It also
 * switches between a selected and an unselected look by swapping images and moving and scaling the
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    [RequireComponent(typeof(ButtonAdvanced))]
    public class UIShopTabButton : BaseUI
    {

        private ButtonAdvanced button;

        [SerializeField]
        private Image selected;
        [SerializeField]
        protected Image nonSelected;

        [SerializeField]
        private RectTransform iconTransform;

        [SerializeField]
        private RectTransform textTransform;

        [SerializeField]
        protected Image icon;

        [SerializeField]
        private Vector3 iconScaleDefault = new Vector3(1f,1f,1f);

        [SerializeField]
        private Vector3 textScaleDefault = new Vector3(1f, 1f, 1f);

        [SerializeField]
        private Vector3 iconPositonDefault = new Vector3(0f,0f,0f);


        [SerializeField]
        private Vector3 iconScaleSelected = new Vector3(1.3f,1.3f,1.3f);

        [SerializeField]
        private Vector3 testScaleSelected = new Vector3(1.1f, 1.1f, 1.1f);

        [SerializeField]
        private Vector3 iconPositonSelected = new Vector3(0f, 0f, 0f);



        public event ButtonHandler OnClick;

        /// <summary>
        /// Raises OnClick from code with a null sender; unlike a real click, it does not select the
        /// button.
        /// </summary>
        public void TriggerOnClickBase()
        {
            if (OnClick != null)
            {
                OnClick(null);
            }
        }

        /// <summary>
        /// RequireComponent guarantees that the ButtonAdvanced is present.
        /// </summary>
        protected virtual void Start() {
            this.button = GetComponent<ButtonAdvanced>();
            this.button.OnClick += (button) => {
                // Handlers run before SetSelected, so if one resets all tabs, as UIShopTab does,
                // this button still ends up selected.
                if (OnClick != null) OnClick(button);
                SetSelected(true);
            };
        }
        /// <summary>
        /// Shows one of the two images; the icon moves and scales only if iconTransform is
        /// assigned.
        /// </summary>
        public virtual void SetSelected(bool isSelected)
        {
            selected.gameObject.SetActive(isSelected);
            nonSelected.gameObject.SetActive(!isSelected);
            
            if(isSelected)
            {
                
                if (iconTransform != null) iconTransform.localPosition = iconPositonSelected;
                if (iconTransform != null) iconTransform.localScale = iconScaleSelected;
            }
            else
            {
                if (iconTransform != null) iconTransform.localPosition = iconPositonDefault;
                if (iconTransform != null) iconTransform.localScale = iconScaleDefault;
            }
            
        }


    }
}
