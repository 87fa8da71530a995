/*
 * Buy button for one store product: it shows the product's price from Boot.Purchaser and starts a
 * purchase of productId on each click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIBuyObject : MonoBehaviour
    {
        [SerializeField] private string productId;
        [SerializeField] private Text priceView;
        private ButtonAdvanced btn;
        private void Awake()
        {
            btn = GetComponent<ButtonAdvanced> ();
        }

        /// <summary>
        /// Start runs after Awake, so btn has already been fetched from this object.
        /// </summary>
        private void Start ()
        {
            priceView.text = Boot.Purchaser.GetPrice(productId, true);
            btn.OnClick += (ButtonAdvanced ButtonAdvanced) =>
            {
                Boot.Purchaser.BuyProductID(productId);
            };
        }
    }
}
