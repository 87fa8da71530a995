using System.Collections.Generic;

namespace Battle_Royale
{
	/// <summary>
	/// Loot lying in the world: a map item or a drop.
	/// </summary>
	public interface IWorldItem
	{
		List<ItemData> Data { get; }
		int ViewId { get; }
		int OwnerId { get; }
		void NetWorldItemData(int[] raw);
	}
}
