using System;
using System.Collections;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Busy overlay that retries until a condition holds, then runs the success action.
	/// </summary>
	public class UIOperationLoader : BaseUI
	{
		public class UIOperationLoaderSettings
		{
			public Func<bool> nextTryActionCondition;
			public Action successAction;
			public float nextTryTime;
		}

		public void StartTrier(UIOperationLoaderSettings settings)
		{
			Activate();
			StartCoroutine(Trier(settings));
		}

		private IEnumerator Trier(UIOperationLoaderSettings settings)
		{
			while (!settings.nextTryActionCondition())
			{
				yield return new WaitForSeconds(settings.nextTryTime);
			}
			Deactivate();
			settings.successAction();
		}
	}
}
