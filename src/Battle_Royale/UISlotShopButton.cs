/*
 * Slot button in a shop. A positive price shows a lock overlay with the price, and pressing the
 * buy button reports the slot index to the given callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UISlotShopButton : BaseUI
    {
        [SerializeField] GameObject LockLayer;
        [SerializeField] Text PriceText;
        [SerializeField] ButtonAdvanced BuyButton;

        public void Init(int price, int idx, Action<int> buyCallback)
        {
            // A price of 0 or less hides the lock overlay, if one is assigned.
            if (price > 0)
            {
                LockLayer.gameObject.SetActive(true);
                PriceText.text = price.ToString();
            }
            else if (LockLayer != null)
                LockLayer.gameObject.SetActive(false);

            // The lambda captures idx, so Init(50, 2, cb) makes each click call cb(2).
            BuyButton.OnClick += btn => { buyCallback(idx); };
        }

        public void Unlock()
        {
            LockLayer.SetActive(false);
        }
    }
}
