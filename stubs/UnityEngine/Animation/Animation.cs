// Stand-in for UnityEngine.Animation (legacy), AnimationCurve and Keyframe (Unity engine): Animation keeps its clips
// and playing state; AnimationCurve evaluates its keys as Unity does (Hermite between keys, clamped outside).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public AnimationClip clip;

		internal readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
		internal bool m_Playing;

		public void AddClip(AnimationClip clip, string newName) => m_Clips[newName] = clip;

		public bool Play()
		{
			m_Playing = clip != null;
			return m_Playing;
		}

		public void Stop() => m_Playing = false;
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = outTangent = 0f;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

		/// <summary>
		/// Unity's curves also have tangent weights and pre- and post-wrap modes; this stub has
		/// neither, so outside the keys the end values hold.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time)
					continue;
				float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
					+ (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
