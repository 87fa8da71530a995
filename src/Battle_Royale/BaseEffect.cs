using UnityEngine;
using System.Collections.Generic;

namespace Battle_Royale
{
	/// <summary>
	/// Pooled effect that plays all child particles and audio on spawn and despawns itself after
	/// lifeTime seconds.
	/// </summary>
	public class BaseEffect : BaseObj
	{
		bool inited;
		[SerializeField]
		private float lifeTime = 5;
		private List<ParticleSystem> particles = new List<ParticleSystem>();
		private List<AudioSource> audios = new List<AudioSource>();

		public override int PreSpawn {
			get { return 8; }
		}

		protected override void OnSpawn() {
			// Child components are gathered only on the first spawn and reused on every later
			// spawn.
			if (!inited)
			{
				GetComponentsInChildren(particles);
				GetComponentsInChildren(audios);
				inited = true;
			}
			
			for (var i = 0; i < particles.Count; i++){
				particles[i].Play(true);
			}
			
			for (var i = 0; i < audios.Count; i++){
				audios[i].Play();
			}
			
			// A lifeTime of zero or less turns off the automatic despawn, so the owner must
			// despawn it.
			if (lifeTime > 0)
				Boot.WaitTime(lifeTime, () => Despawn());
		}

		protected override void OnDespawn()
		{
			for (var i = 0; i < particles.Count; i++){
				// Clearing particles means a reused instance does not start with old particles
				// left over.
				particles[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			}
			
			for (var i = 0; i < audios.Count; i++){
				audios[i].Stop();
			}
		}
	}
}
