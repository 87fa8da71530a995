using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Engine sound of a vehicle: it runs while someone drives, louder with the revs.
	/// </summary>
	public class CarAudio : MonoBehaviour
	{
		[SerializeField] private AudioSource engine;
		[SerializeField] private float idleVolume = 0.3f;

		private BaseVehicleController controller;
		private bool playing;

		private void Awake()
		{
			controller = GetComponent<BaseVehicleController>();
		}

		private void Update()
		{
			if (playing != controller.EngineOn)
			{
				playing = controller.EngineOn;
				if (playing)
				{
					engine.Play();
				}
				else
				{
					engine.Stop();
				}
			}
			engine.volume = Mathf.Lerp(idleVolume, 1, controller.Revs);
		}
	}
}
