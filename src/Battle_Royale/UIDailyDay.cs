/*
 * One day tile of the daily strip, switched between three looks: past (white overlay, optional
 * check mark), current (now marker, icon at full white) and future (overlay and icon tinted opaque
 * black). Each state sets the active flags of _now, the overlay and the check, so the last call
 * decides the look.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
  public class UIDailyDay : MonoBehaviour
  {
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private GameObject _now;
    [SerializeField]
    private Image _after;
    [SerializeField]
    private GameObject _afterCheck;
    [SerializeField]
    private Text _description;

    public void SetDescription(int reward) => this._description.text = reward.ToString();

    public void SetAfter()
    {
      this._now.SetActive(false);
      this._after.gameObject.SetActive(true);
      this._after.color = new Color(0.0f, 0.0f, 0.0f, 1f);
      this._icon.color = new Color(0.0f, 0.0f, 0.0f, 1f);
      this._afterCheck.SetActive(false);
    }

    public void SetNow()
    {
      this._now.SetActive(true);
      this._after.gameObject.SetActive(false);
      this._icon.color = new Color(1f, 1f, 1f, 1f);
      this._afterCheck.SetActive(false);
    }

    public void SetBefore(bool withCheck = true)
    {
      this._now.SetActive(false);
      this._after.gameObject.SetActive(true);
      this._after.color = new Color(1f, 1f, 1f, 1f);
      this._icon.color = new Color(1f, 1f, 1f, 1f);
      this._afterCheck.SetActive(withCheck);
    }
  }
}
