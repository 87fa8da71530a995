using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
  /// <summary>
  /// World-space health bar over an enemy, turned to face the main camera.
  /// </summary>
  public class UIEnemyEx : BaseObj
  {
    [SerializeField]
    private Transform _barJacketHealth;
    [SerializeField]
    private Text _playerName;
    [SerializeField]
    private Image healthImage;
    [SerializeField]
    private Image jacketHealth;
    [SerializeField]
    private Canvas canvas;

    public override int PreSpawn => 1;

    protected override void OnDespawn()
    {
    }

    protected override void OnSpawn()
    {
      this.SetHealth(1f);
      this.Deactivate();
      this.canvas.worldCamera = Boot.CamMain.Cam;
    }

    public void SetJacketProgressColor(Color color) => this.jacketHealth.color = color;

    public void SetProgressColor(Color color) => this.healthImage.color = color;

    public void SetName(string val) => this._playerName.text = val;

    public void SetHealth(float val)
    {
      this.healthImage.fillAmount = val;
      // Exactly zero hides the bar, so any health above zero keeps it visible.
      if ((double) val != 0.0)
        return;
      this.Deactivate();
    }

    public void SetJacketHealth(float val)
    {
      this.jacketHealth.fillAmount = val;
      // The armor bar is hidden when its value is zero.
      this._barJacketHealth.gameObject.SetActive((double) val != 0.0);
    }

    public override void Activate() => base.Activate();

    private void Update()
    {
      // Aligns with the camera's rotation, not its position, so every bar stays parallel to the
      // screen.
      this.transform.LookAt(this.transform.position + Boot.CamMain.Cam.transform.rotation * Vector3.forward, Boot.CamMain.Cam.transform.rotation * Vector3.up);
    }
  }
}
