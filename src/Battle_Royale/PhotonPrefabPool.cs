/*
 * Lets Photon create and remove networked objects through the game's own spawning. Instantiate
 * spawns a PhotonObj by prefab id and places it, and Destroy hands a non-null object back through
 * PhotonDespawn.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class PhotonPrefabPool : BaseObj, IPunPrefabPool
	{
		public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
		{
			var obj = Boot.Spawn<PhotonObj>(prefabId);
			obj.transform.SetPositionAndRotation(position, rotation);

			return obj.gameObject;
		}

		public void Destroy(GameObject gameObject)
		{
			if (gameObject == null)
			{
				return;
			}

			var photonObj = gameObject.GetComponent<PhotonObj>();
			photonObj.PhotonDespawn();
		}
	}
}
