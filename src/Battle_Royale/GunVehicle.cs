using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// A vehicle with a gun (tank, armoured car, jeep with a machine gun): the driver fires the
	/// gun's weapon of the weapons table along the view, in front of the gun. The weapon goes back
	/// out of its slot when the driver gets out.
	/// </summary>
	public class GunVehicle : BaseVehicle
	{
		[SerializeField] private string weapon;
		[SerializeField] private Transform gun;

		public override bool IsShowReticle { get { return true; } }

		public override bool CanShot { get { return true; } }

		public override Vector3 GunPosition { get { return gun.position; } }

		public override Vector3 GunForward { get { return gun.forward; } }

		public override void SetWeapon()
		{
			if (Character.IsMine)
			{
				Character.Weapon.SetWeapon(weapon);
			}
		}
	}
}
