namespace Battle_Royale
{
	/// <summary>
	/// Hands out team (group) ids.
	/// </summary>
	public interface IGroupIDCreator
	{
		int GetID();
		int GetID(int currentID);
		void SetLastID(int id);
		void Reset();
		int GetGrenadeID();
	}
}
