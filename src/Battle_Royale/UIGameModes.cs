/*
 * Mode selection screen that exposes its battleground, squad and zombie buttons through properties
 * so other code can attach the click handlers. It sets their labels from localization whenever the
 * language changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
  public class UIGameModes : BaseUI
  {
    [SerializeField]
    private ButtonAdvanced _btnBattleGround;
    [SerializeField]
    private ButtonAdvanced _btnSquad;
    [SerializeField]
    private ButtonAdvanced _btnZombies;
    [Header("Localization"), SerializeField]
    private Text _btnBattleGroundText;
    [SerializeField]
    private Text _btnSquadText;
    [SerializeField]
    private Text _zombiesText;
    private Localization _localization;

    public ButtonAdvanced BtnBattleGround => this._btnBattleGround;

    public ButtonAdvanced BtnSquad => this._btnSquad;

    public ButtonAdvanced BtnZombies => this._btnZombies;

    protected override void OnSpawn()
    {
      base.OnSpawn();
      this._localization = Boot.Localization;
      // Labels are filled only through this event; nothing here calls InitLocalization directly.
      this._localization.OnLanguageChanged += this.InitLocalization;
    }

    public void InitLocalization()
    {
      this._btnBattleGroundText.text = this._localization.Get("game_mode_battleground");
      this._btnSquadText.text = this._localization.Get("game_mode_squad");
      this._zombiesText.text = this._localization.Get("game_mode_zombies");
    }
  }
}
