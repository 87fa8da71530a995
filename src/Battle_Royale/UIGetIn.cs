/*
 * Floating get-in button that tracks one vehicle on screen. Pressing it starts BrakeManager on
 * that vehicle when the local character exists, the vehicle is empty and CanStartHack allows it.
 * The press handler is taken off when the vehicle's InVehicle fires and put back on OutVehicle;
 * despawning drops all subscriptions.
 */
using UnityEngine;

namespace Battle_Royale
{
  public class UIGetIn : BaseUI
  {
    [SerializeField]
    private ButtonAdvanced btnGetIn;
    private IVehicle _vehicle;

    public override int PreSpawn => 1;

    protected override void OnSpawn()
    {
      this.btnGetIn.OnDown += this.OnInputGetIn;
      // Starts hidden until something activates it.
      this.Deactivate();
    }

    private void OnInputGetIn(ButtonAdvanced btn)
    {
      if (Boot.NetGame.SelfPlayer == null || Boot.NetGame.SelfPlayer.Character == null || (this._vehicle == null || this._vehicle.HasChar) || !Boot.BrakeManager.CanStartHack())
        return;
      Boot.BrakeManager.Start(this._vehicle);
    }

    protected override void OnDespawn()
    {
      if (this._vehicle != null)
      {
        this._vehicle.InVehicle -= this.OnInCar;
        this._vehicle.OutVehicle -= this.OnOutCar;
      }
      this._vehicle = null;
      this.btnGetIn.OnDown -= this.OnInputGetIn;
    }

    public void SetVehicle(IVehicle vehicle)
    {
      // The handlers leave the vehicle set before, so they are never on two vehicles or twice on one.
      if (this._vehicle != null)
      {
        this._vehicle.InVehicle -= this.OnInCar;
        this._vehicle.OutVehicle -= this.OnOutCar;
      }
      this._vehicle = vehicle;
      if (this._vehicle == null)
        return;
      this._vehicle.InVehicle += this.OnInCar;
      this._vehicle.OutVehicle += this.OnOutCar;
    }

    /// <summary>
    /// Removing a handler that is not attached does nothing, so repeated InVehicle events are
    /// harmless.
    /// </summary>
    public void OnInCar(object sender, System.EventArgs e) => this.btnGetIn.OnDown -= this.OnInputGetIn;

    public void OnOutCar(object sender, System.EventArgs e)
    {
      // A vehicle also raises OutVehicle with nobody in it (destroyed by the zone): on once only.
      this.btnGetIn.OnDown -= this.OnInputGetIn;
      this.btnGetIn.OnDown += this.OnInputGetIn;
    }

    private void Update()
    {
      if (this._vehicle == null)
        return;
      // WorldToScreenPoint gives pixel coordinates, which are written straight to the button's
      // position every frame.
      this.transform.position = Boot.CamMain.Cam.WorldToScreenPoint(this._vehicle.UIPos.position);
    }
  }
}
