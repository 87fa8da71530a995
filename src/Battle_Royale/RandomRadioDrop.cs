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
			base.Update();
			// This is also true before any drop begins, since dropping starts at -1.
			if (dropping < 0)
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
