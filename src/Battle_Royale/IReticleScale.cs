namespace Battle_Royale
{
	/// <summary>
	/// The aiming reticle.
	/// </summary>
	public interface IReticleScale
	{
	}
}
