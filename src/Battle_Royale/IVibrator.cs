namespace Battle_Royale
{
	/// <summary>
	/// Vibration of the device.
	/// </summary>
	public interface IVibrator
	{
		void Vibrate(long milliseconds);
	}
}
