/*
 * Each frame, aligns the object's forward and up with the main camera's; it is skipped while no
 * camera exists.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class CameraFacer : MonoBehaviour{

		void Update(){
			if (Boot.CamMain == null)
				return;

			transform.LookAt (transform.position + Boot.CamMain.transform.rotation * Vector3.forward,
				Boot.CamMain.transform.rotation * Vector3.up);
		}
	}
}
