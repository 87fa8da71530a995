/*
 * Runs a skin shop screen around one current skin, which is held as skinData and its index in the
 * full skin list. Previous and next wrap around the whole list, and a scrollable grid shows the
 * buttons of one skin group at a time. UpdateSkin is the central refresh: it raises OnSkinChanged,
 * chooses the purchase control from ownership and purchase type, and shows perk badges. A skin is
 * obtained through in-game currency, a store purchase, a rewarded ad, a promo link or the social
 * buttons. A successful path adds the skin to the profile, equips it, refreshes and raises
 * OnSkinSelected. OnSpawn loads the profile, the skin list and the current skin, so it must run
 * before the other members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UISkins : BaseUI
	{
		/// <summary>
		/// Money granted by the promo button; it is also shown as the promo price text.
		/// </summary>
		private const int reward = 1000;

		[SerializeField] private Text textSkin;
		[SerializeField] private ButtonAdvanced btnPrev;
		[SerializeField] private ButtonAdvanced btnNext;
		[SerializeField] private ButtonAdvanced btnBuySkin;
		[SerializeField] private GameObject buyBtn;
		[SerializeField] private GameObject eventBtn;
		[SerializeField] private ButtonAdvanced promoBtn;
		[SerializeField] private Image promoIcon;
		[SerializeField] private Text promoTextPrice;
		[SerializeField] private Text promoTextDesc;
		[SerializeField] private ButtonAdvanced btnFB;
		[SerializeField] private ButtonAdvanced BtnVK;
		[SerializeField] private ButtonAdvanced btnADSPurchase;
		[SerializeField] private GameObject inUse;
		[SerializeField] private Text textPrice;
		[SerializeField] private Text textBuySelect;
		[SerializeField] private GameObject perkBG;
		[SerializeField] private GameObject PopUpAd;

		[Header("Localization")] [SerializeField]
		private Text btnPrevText;

		[SerializeField] private Text btnNextText;
		[SerializeField] private Text btnBuySkinText;
		[SerializeField] private Text adsAlert;
		[SerializeField] private Text btnADSPurchaseText;
		[SerializeField] private Text btnSimpleGroupLabel;
		[SerializeField] private Text btnPremGroupLabel;
		[SerializeField] private Text btnExoticGroupLabel;
		[SerializeField] private Text inUseLabel;
		[SerializeField] private GameObject buttons;

		private Localization localization;

		private Data data;
		private Profile profile;
		private List<SkinData> skins;
		private SkinData skinData;
		private int skinIndex;
		private string buyText;
		private string selectText;
		private StringFast str = new StringFast(32);

		/// <summary>
		/// Indexed by each perk's index value, so it needs a slot for every index any skin uses.
		/// </summary>
		[SerializeField] private List<PerkData> perkData = new List<PerkData>();
		private List<UISkinButton> templates = new List<UISkinButton>();

		[Serializable]
		public class PerkData
		{
			public RectTransform perk;
			public Text per;
		}

		/// <summary>
		/// Both events default to empty delegates, so invoking them with no subscribers does not
		/// throw.
		/// </summary>
		public Action<string> OnSkinChanged = (a) => { };
		public Action OnSkinSelected = () => { };

		[SerializeField] private ScrollRect scrollAreaRect;
		[SerializeField] private GameObject scrollAreaRoot;
		[SerializeField] private UISkinButton buttonTemplate;
		[SerializeField] private UIShopTabButton groupSimpleBtn;
		[SerializeField] private UIShopTabButton groupPremBtn;
		[SerializeField] private UIShopTabButton groupExoticBtn;

		public ButtonAdvanced BtnPrev
		{
			get { return btnPrev; }
		}

		public ButtonAdvanced BtnNext
		{
			get { return btnNext; }
		}

		public ButtonAdvanced BtnBuySkin
		{
			get { return btnBuySkin; }
		}

		public int SkinIndex
		{
			get { return skinIndex; }
		}

		/// <summary>
		/// skinIndex becomes -1 if the skin is not in the list. This also re-enables the purchase
		/// panel that group switching hides.
		/// </summary>
		public void SetSkin(string skinName)
		{
			skinData = Boot.Data.Game.GetSkin(skinName);
			skinIndex = skins.IndexOf(skinData);

			buttons.SetActive(true);
			UpdateSkin();
		}

		/// <summary>
		/// Reuses button instances across groups. It collects every existing button, inactive ones
		/// included, clones the template for any shortfall, initializes the first N with the
		/// group's skins and hides the rest. For example, 5 buttons and 8 skins clone 3 more; 10
		/// buttons and 4 skins hide 6.
		/// </summary>
		public void UpdateSkinButtonsPanel(SkinData.SkinGroupType skinGroup)
		{
			var skinGroupData = Boot.Data.Game.GetSkinGroup(skinGroup);

			templates = new List<UISkinButton>(scrollAreaRoot.transform.GetComponentsInChildren<UISkinButton>(true));

			if (templates.Count < skinGroupData.Count)
			{
				var need = skinGroupData.Count - templates.Count;
				for (var i = 0; i < need; i++)
				{
					templates.Add(
						Instantiate(buttonTemplate.gameObject, scrollAreaRoot.transform, false)
							.GetComponent<UISkinButton>());
				}
			}

			for (var i = 0; i < templates.Count; i++)
			{
				if (i < skinGroupData.Count)
				{
					templates[i].gameObject.SetActive(true);
					templates[i].Init(skinGroupData[i]);
				}
				else
				{
					templates[i].gameObject.SetActive(false);
				}
			}

			// The scroll is reset one frame later; (0, 1) is the top of the scroll area.
			Boot.WaitFrames(1, () => { scrollAreaRect.normalizedPosition = new Vector2(0f, 1f); });
		}

		private void SetGroupButtonsDefault()
		{
			groupExoticBtn.SetSelected(false);
			groupPremBtn.SetSelected(false);
			groupSimpleBtn.SetSelected(false);
		}

		/// <summary>
		/// Each show starts with the tabs unselected, the purchase panel hidden until SetSkin runs,
		/// and the Simple group listed and marked selected.
		/// </summary>
		protected override void OnShow()
		{
			SetGroupButtonsDefault();
			buttons.SetActive(false);
			ClearTemplates();
			UpdateSkinButtonsPanel(SkinData.SkinGroupType.Simple);
			groupSimpleBtn.SetSelected(true);
		}

		private void ClearTemplates()
		{
			// Without the include-inactive flag this collects only active buttons, which is enough
			// because only those need hiding.
			templates = new List<UISkinButton>(scrollAreaRoot.transform.GetComponentsInChildren<UISkinButton>());
			foreach (var template in templates)
			{
				template.gameObject.SetActive(false);
			}
		}

		protected override void OnSpawn()
		{
			// Each group tab clears the tab highlights, lists its own group and hides the purchase
			// panel until a skin is picked.
			groupSimpleBtn.OnClick += button =>
			{
				SetGroupButtonsDefault();
				UpdateSkinButtonsPanel(SkinData.SkinGroupType.Simple);
				buttons.SetActive(false);
			};
			groupPremBtn.OnClick += button =>
			{
				SetGroupButtonsDefault();
				UpdateSkinButtonsPanel(SkinData.SkinGroupType.Special);
				buttons.SetActive(false);
			};
			groupExoticBtn.OnClick += button =>
			{
				SetGroupButtonsDefault();
				UpdateSkinButtonsPanel(SkinData.SkinGroupType.Exotic);
				buttons.SetActive(false);
			};

			localization = Boot.Localization;
			localization.OnLanguageChanged += InitLocalization;

			data = Boot.Data;
			profile = data.Profile;
			textSkin.text = profile.skin;

			skins = data.Game.skins;
			// The profile's skin must be in the list; otherwise the index is -1 and the next line
			// throws.
			skinIndex = skins.IndexOf(data.Game.GetSkin(profile.skin));
			skinData = skins[skinIndex];

			UpdateSkin();

			btnPrev.OnClick += btn =>
			{
				// Wraps backward; with 5 skins, 0 goes to 4.
				skinIndex = skinIndex > 0 ? skinIndex - 1 : skins.Count - 1;
				skinData = skins[skinIndex];
				UpdateSkin();
			};

			btnNext.OnClick += btn =>
			{
				// Wraps forward; with 5 skins, 4 goes to 0.
				skinIndex = skinIndex < skins.Count - 1 ? skinIndex + 1 : 0;
				skinData = skins[skinIndex];
				UpdateSkin();
			};

			// Adds and equips the shown skin, then opens the page. The VK button below does the
			// same.
			btnFB.OnClick += btn =>
			{
				profile.AddSkin(skinData.name);
				data.SetSkin(skinData.name);
				UpdateSkin();
				OnSkinSelected();
				Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
			};

			BtnVK.OnClick += btn =>
			{
				profile.AddSkin(skinData.name);
				data.SetSkin(skinData.name);
				UpdateSkin();
				OnSkinSelected();
				Application.OpenURL("https://vk.com/examplegamepage");
			};
			// Needs a promo entry with a URL. On click it hides the button, opens the link, grants
			// the reward money, stores a PlayerPrefs flag and equips the skin, adding it first if
			// it is not owned.
			promoBtn.OnClick += b =>
			{
				if (skinData.adsSkinData == null || string.IsNullOrEmpty(skinData.adsSkinData.url))
				{
					Debug.LogError("error!!! null URL!");
					return;
				}

				promoBtn.gameObject.SetActive(false);

				Application.OpenURL(skinData.adsSkinData.url);

				Boot.Data.AddMoney(reward);
				PlayerPrefs.SetInt("OPEN_RACE", 1);
				PlayerPrefs.Save();

				if (profile.HasSkin(skinData.name))
				{
					data.SetSkin(skinData.name);
					OnSkinSelected();
				}
				else
				{
					profile.AddSkin(skinData.name);
					data.SetSkin(skinData.name);
					UpdateSkin();
					OnSkinSelected();
				}
			};

			// Shows the ad at once if one is ready. Otherwise it starts the operation loader,
			// which checks readiness every second and shows the ad once it is ready.
			btnADSPurchase.OnClick += b =>
			{
				if (Boot.AdsManager.IsReady())
				{
					ShowAds();
				}
				else
				{
					var uiSettings = new UIOperationLoader.UIOperationLoaderSettings();

					uiSettings.nextTryActionCondition = () => { return Boot.AdsManager.IsReady(); };

					uiSettings.successAction = () =>
					{
						ShowAds();
					};

					uiSettings.nextTryTime = 1f;

					Boot.UIRoot.OperationLoader.StartTrier(uiSettings);
				}
			};

			promoTextPrice.text = reward.ToString();

			// An owned skin is equipped. An IAP skin starts a store purchase by its code. A
			// currency skin is granted only through TryBuy's success callback, which receives the
			// price and a description.
			btnBuySkin.OnClick += btn =>
			{
				if (profile.HasSkin(skinData.name))
				{
					data.SetSkin(skinData.name);
					OnSkinSelected();
				}
				else if (skinData.purchaseType == SkinData.PurchaseType.IAP)
				{
					Boot.Purchaser.BuyProductID(skinData.purchase_code);
				}
				else if (skinData.purchaseType == SkinData.PurchaseType.InGameCurrency)
				{
					Boot.Game.TryBuy((int) skinData.price, skinData.name + " skin", () =>
					{
						profile.AddSkin(skinData.name);
						data.SetSkin(skinData.name);
						UpdateSkin();
						OnSkinSelected();
					});
				}
			};
		}

		/// <summary>
		/// Caches the buy and select labels that UpdateSkin writes, so those labels are correct
		/// only after this has run.
		/// </summary>
		public void InitLocalization()
		{
			buyText = localization.Get("buy");
			selectText = localization.Get("select");
			textBuySelect.text = profile.HasSkin(skinData.name) ? selectText : buyText;

			adsAlert.text = localization.Get("adsOffAlert");
			promoTextDesc.text = localization.Get("btn_race_get_reward");
			btnADSPurchaseText.text = localization.Get("btn_race_get_reward");

			btnSimpleGroupLabel.text = localization.Get("simple_skin_group");
			btnPremGroupLabel.text = localization.Get("premium_skin_group");
			btnExoticGroupLabel.text = localization.Get("exotic_skin_group");
			inUseLabel.text = localization.Get("in_use_label");
		}

		/// <summary>
		/// The skin is granted only in the first (reward) callback; the second callback does
		/// nothing.
		/// </summary>
		private void ShowAds()
		{
			Boot.AdsManager.ShowRewarded(() =>
			{
				profile.AddSkin(skinData.name);
				data.SetSkin(skinData.name);
				PurchaseCallBack();
			}, () =>
			{
				//none
			});
		}

		public bool IsCurrentSkin(string skinName)
		{
			return skinData.name == skinName;
		}

		/// <summary>
		/// PopUpAd is shown only for IAP skins that have a non-empty purchase code, and an IAP skin
		/// without a code only logs an error.
		/// </summary>
		private void UpdateSkin()
		{
			OnSkinChanged(skinData.name);
			if (skinData.purchaseType == SkinData.PurchaseType.IAP && skinData.purchase_code != string.Empty)
				PopUpAd.SetActive(true);
			else
				PopUpAd.SetActive(false);

			if (skinData.purchaseType == SkinData.PurchaseType.IAP && skinData.purchase_code == string.Empty)
			    Debug.LogError("Скин " + skinData.name + " помечен как IAP, но не имеет кода покупки");

			// For an owned skin, the select button appears unless the skin is already equipped; in
			// that case the in-use marker shows instead.
			if (profile.HasSkin(skinData.name))
			{
				HideAllPurchasingButtons();

				buyBtn.gameObject.SetActive(skinData.name != Boot.Data.Profile.skin);
				inUse.SetActive(skinData.name == Boot.Data.Profile.skin);

				textBuySelect.text = selectText;
				// The label's offset differs between the owned layout (-7, -18), which has no
				// price, and the buy layout (0, -8).
				textBuySelect.rectTransform.offsetMax = new Vector2(-7f, -18);
				textPrice.text = string.Empty;
			}
			else
			{
				inUse.SetActive(false);

				// Each case first hides every purchase control and then enables only its own. Any
				// purchase type not listed here throws.
				switch (skinData.purchaseType)
				{
					case SkinData.PurchaseType.InGameCurrency:
						HideAllPurchasingButtons();
						buyBtn.gameObject.SetActive(true);
						textPrice.text = str.S((int) skinData.price).ToString();
						break;
					case SkinData.PurchaseType.ADS:
						HideAllPurchasingButtons();
						btnADSPurchase.gameObject.SetActive(true);
						break;
					case SkinData.PurchaseType.IAP:
						HideAllPurchasingButtons();
						buyBtn.gameObject.SetActive(true);
						// IAP prices come from the purchaser by product code rather than from
						// skinData.price.
						textPrice.text = str.S(Boot.Purchaser.GetPrice(skinData.purchase_code, true)).ToString();
						break;
					case SkinData.PurchaseType.Promo:
						HideAllPurchasingButtons();
						promoBtn.gameObject.SetActive(true);
						buyBtn.gameObject.SetActive(false);
						textPrice.text = str.S((int) skinData.price).ToString();
						// Promo skins require adsSkinData; a null value throws here.
						promoIcon.sprite = skinData.adsSkinData.skinButtuonIcon;
						break;
					case SkinData.PurchaseType.Social:
						HideAllPurchasingButtons();
						eventBtn.SetActive(true);
						break;
					default:
						throw new Exception("Для скина не задан тип покупки!");
				}

				textBuySelect.text = buyText;
				textBuySelect.rectTransform.offsetMax = new Vector2(0f, -8f);
			}

			textSkin.text = skinData.name;
			// The perk background appears only when the skin has at least one perk.
			if (skinData.perks.Count > 0)
			{
				perkBG.SetActive(true);
				ShowPerk(skinData.perks);
			}
			else
				perkBG.SetActive(false);
		}

		
		private void ShowSocialBtn(bool val)
		{
			buyBtn.SetActive(!val);
			textPrice.gameObject.SetActive(!val);
			eventBtn.SetActive(val);
		}

		private void ShowPromoBtn(bool val)
		{
			buyBtn.SetActive(!val);
			promoBtn.gameObject.SetActive(val);
		}

		/// <summary>
		/// Hides every slot, then shows one slot per perk by its index with text such as "+15%" for
		/// a value of 15.
		/// </summary>
		private void ShowPerk(List<PerksStats> perks)
		{
			HidePerks();
			for (int c = 0; c < perks.Count; c++)
			{
				perkData[perks[c].index].perk.gameObject.SetActive(true);
				perkData[perks[c].index].per.text = "+" + perks[c].per.ToString() + "%";
			}
		}

		private void HidePerks()
		{
			for (int c = 0; c < perkData.Count; c++)
				perkData[c].perk.gameObject.SetActive(false);
		}

		/// <summary>
		/// Public so that an outside purchase flow can trigger the same refresh and selection event
		/// as the in-screen paths.
		/// </summary>
		public void PurchaseCallBack()
		{
			UpdateSkin();
			OnSkinSelected();
		}

		/// <summary>
		/// Resets the shown skin to the equipped one and refreshes.
		/// </summary>
		public void SelectedSkin()
		{
			skinData = skins[skins.IndexOf(data.Game.GetSkin(profile.skin))];
			UpdateSkin();
		}

		public void HideAllPurchasingButtons()
		{
			btnBuySkin.gameObject.SetActive(false);
			eventBtn.SetActive(false);
			promoBtn.gameObject.SetActive(false);
			btnADSPurchase.gameObject.SetActive(false);
		}
	}
}
