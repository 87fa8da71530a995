namespace Battle_Royale
{
	/// <summary>
	/// Something whose approach makes a map item spawn point spawn its loot.
	/// </summary>
	public interface IMapItemSpawnPointUser
	{
		bool IsCanTriggerSpawnPoint();
	}
}
