/*
 * Sniper scope overlay. SetSniperAimType stores the sight type on the battle UI, where UIRotate
 * reads it for sensitivity, and shows only the overlay that matches it. UpdateZoom narrows the
 * camera's field of view while zoomed and restores it otherwise.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UISniperAim : BaseUI
    {
		[SerializeField]
		private ButtonAdvanced _btnFire;

		[SerializeField]
		private GameObject awp;

		[SerializeField]
		private GameObject osv;
		
		[SerializeField]
		private GameObject orsis;
		
		[SerializeField]
		private GameObject svd;

		[SerializeField]
		private GameObject sniperBackground;

		[SerializeField]
		private GameObject collimator;
		[SerializeField]
		private GameObject acog;

		public ButtonAdvanced ButtonFire
		{
			get
			{
				return _btnFire;
			}
		}

		protected override void OnSpawn()
		{
		}

		public void InitLocalization()
		{
		}

		public void SetSniperAimType(SniperAimType type)
		{
			Boot.UIRoot.Battle.SniperAimType = type;
			collimator.SetActive(type == SniperAimType.Collimator);
			acog.SetActive(type == SniperAimType.Acog);
			awp.SetActive(type == SniperAimType.Awp);
			osv.SetActive(type == SniperAimType.Osv);
			orsis.SetActive(type == SniperAimType.Orsis);
			svd.SetActive(type == SniperAimType.Svd);
			// The background goes with Acog, Osv, Orsis and Svd; Collimator and Awp show none.
			sniperBackground.SetActive(type == SniperAimType.Acog || type == SniperAimType.Osv || type == SniperAimType.Orsis || type == SniperAimType.Svd);
		}

		public void UpdateZoom(bool zoom, SniperAimType sniperAimType)
        {
            if (zoom)
            {
				// The collimator zooms less (field of view 40) than the other sights (20).
				if (sniperAimType == SniperAimType.Collimator)
				{
					Boot.CamMain.SetFovSmoothly(40f, 10);
				}
				else
				{
					Boot.CamMain.SetFovSmoothly(20f, 10);
				}
			}
			else
            {
				Boot.CamMain.ResetFovSmoothly(10f);
            }
        }
    }
}
