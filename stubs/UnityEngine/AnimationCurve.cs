// Stand-in for UnityEngine.AnimationCurve and Keyframe (not Unity's code): Hermite interpolation between keys,
// clamped outside them.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		Keyframe[] m_Keys;
		public AnimationCurve(params Keyframe[] keys) { m_Keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone(); System.Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }
		/// <summary>
		/// The key copy is internal and read-only here, while Unity's keys property is public and
		/// can be set.
		/// </summary>
		internal Keyframe[] keys { get { return (Keyframe[])m_Keys.Clone(); } }

		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			for (int i = 1; i < m_Keys.Length; i++)
			{
				Keyframe a = m_Keys[i - 1], b = m_Keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time, t = dt > 0f ? (time - a.time) / dt : 0f, t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return m_Keys[m_Keys.Length - 1].value;
		}
	}
}
