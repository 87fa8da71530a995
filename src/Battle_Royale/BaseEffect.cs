/*
 * Plays a pooled visual effect. On spawn it starts every child particle system and audio source,
 * and a timer despawns it after lifeTime seconds, which stops and clears them again. Child
 * components are gathered once, on the first spawn.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle_Royale
{
	public class BaseEffect : BaseObj
	{
		bool inited;
		[SerializeField]
		private float lifeTime = 5;
		private List<ParticleSystem> particles = new List<ParticleSystem>();
		private List<AudioSource> audios = new List<AudioSource>();
		private Coroutine lifeTimer;

		public override int PreSpawn {
			get { return 8; }
		}

		protected override void OnSpawn() {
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
			
			// A lifeTime of zero or less starts no timer, so the effect stays until something else
			// despawns it.
			if (lifeTime > 0)
				lifeTimer = Boot.WaitTime(lifeTime, () => Despawn());
		}

		protected override void OnDespawn()
		{
			// A despawn before the lifetime ends stops its timer, so it cannot despawn a later spawn.
			if (lifeTimer != null)
				Boot.Instance.StopCoroutine(lifeTimer);
			lifeTimer = null;
			for (var i = 0; i < particles.Count; i++){
				particles[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			}
			
			for (var i = 0; i < audios.Count; i++){
				audios[i].Stop();
			}
		}
	}
}
