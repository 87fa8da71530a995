namespace Battle_Royale
{
	/// <summary>
	/// A hit split into the part the jacket takes and the part health takes.
	/// </summary>
	public class DamageValues
	{
		public int Damage { get; set; }
		public int JacketDamage { get; set; }
	}
}
