// Stand-in for UnityEngine.Renderer, MeshRenderer, LODGroup and ParticleSystem (Unity engine): they keep their state
// (material, enabled, playing); nothing is drawn. A mesh is taken as a unit cube scaled by the transform.
namespace UnityEngine
{
	public class Renderer : Behaviour
	{
		Material m_Material;

		// Like Unity's instanced material: never null when read.
		public Material material { get => m_Material ?? (m_Material = new Material()); set => m_Material = value; }

		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class MeshRenderer : Renderer { }

	public class LODGroup : Component { }

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true) => Set(true, withChildren);
		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => Set(false, withChildren);

		void Set(bool playing, bool withChildren)
		{
			if (!withChildren)
				isPlaying = playing;
			else
				foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
					ps.isPlaying = playing;
		}
	}
}
