/*
 * World-space health and jacket bars over another player, turned each frame to face the same way
 * as the main camera. Spawning resets health to full, deactivates the bars and binds the canvas to
 * the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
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

    public void SetName(string playerName) => this._playerName.text = playerName;

    public void SetHealth(float health)
    {
      this.healthImage.fillAmount = health;
      // Only an exact zero hides the bar; fills are expected in the range 0 to 1.
      if (health != 0f)
        return;
      this.Deactivate();
    }

    public void SetJacketHealth(float health)
    {
      this.jacketHealth.fillAmount = health;
      // The jacket bar shows only while its value is not zero.
      this._barJacketHealth.gameObject.SetActive(health != 0f);
    }

    public override void Activate() => base.Activate();

    private void Update()
    {
      // Looking at a point along the camera's forward direction aligns the bar with the camera
      // rather than toward it, and passing the camera's up keeps it from rolling.
      this.transform.LookAt(this.transform.position + Boot.CamMain.Cam.transform.rotation * Vector3.forward, Boot.CamMain.Cam.transform.rotation * Vector3.up);
    }
  }
}
