using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// A crate that starts releasing smoke once it lands.
	/// </summary>
	public class RandomRadioDrop : RadioDrop
	{
		[SerializeField]
		private ParticleSystem smoke;

		/// <summary>
		/// Three of these objects are created in advance.
		/// </summary>
		public override int PreSpawn { get { return 3; } }

        protected override void OnPhotonSpawn()
        {
            base.OnPhotonSpawn();
			smoke.Stop();
        }

        protected override void Update()
        {
			bool falling = dropping >= 0;
			base.Update();
			// Smoke starts when the fall ends, not while the crate waits for its drop to begin.
			if (falling && dropping < 0)
			{
                StartSmoke();
            }
        }

        private void StartSmoke()
        {
			if (smoke == null)
			{
				return;
			}
			if(smoke.isPlaying)
			{
				return;
			}
			smoke.Play();
		}
    }
}
