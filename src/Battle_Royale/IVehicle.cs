using System;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// A vehicle a character can get into, drive and shoot from.
	/// </summary>
	public interface IVehicle
	{
		int ViewId { get; }
		Transform Transform { get; }
		Transform UIPos { get; }
		Transform GetOutPos { get; }
		bool HasChar { get; }
		bool LackChar { get; }
		bool IsShowReticle { get; }
		bool CanShot { get; }
		Vector3 GunPosition { get; }
		Vector3 GunForward { get; }
		Vector3 Forward { get; }
		UIGetIn UIGetIn { get; }
		event Action<IVehicle> OnStateChanged;
		event EventHandler InVehicle;
		event EventHandler OutVehicle;
		ICameraConfig GetConfig();
		void GetIn();
		void GetOut();
		void Reset();
		void DoFire();
	}
}
