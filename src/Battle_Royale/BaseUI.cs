/*
 * UI objects start hidden: spawning deactivates them until they are activated.
 */
using UnityEngine;

namespace Battle_Royale
{
	public abstract class BaseUI : BaseObj
	{
		protected override void OnSpawn()
		{
			Deactivate();
		}
	}
}
