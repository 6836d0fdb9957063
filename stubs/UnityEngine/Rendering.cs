// Stand-in for UnityEngine's Camera, Renderer, ParticleSystem, AudioClip, colliders and physics (not Unity's code):
// they hold their settings and draw nothing. Cameras project orthographically onto a 720x1280 screen. A particle
// system plays for its duration (Unity's default, 5 s of game time) and is alive while it plays.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal const int screenWidth = 720, screenHeight = 1280;
		float m_Aspect = -1f;

		public int cullingMask { get; set; } = -1;
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * screenWidth, r.y * screenHeight, r.width * screenWidth, r.height * screenHeight); } }
		public float aspect { get { return m_Aspect > 0f ? m_Aspect : pixelRect.width / pixelRect.height; } set { m_Aspect = value; } }

		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera))) if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
				return null;
			}
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(l.x / (2f * orthographicSize * aspect) + 0.5f, l.y / (2f * orthographicSize) + 0.5f, l.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = pixelRect;
			return new Ray(ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, 0f)), transform.rotation * new Vector3(0f, 0f, 1f));
		}
	}

	public class Renderer : Component
	{
		Material m_Material;
		public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
	}

	public sealed class AudioClip : Object { }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
	}

	public sealed class ParticleSystem : Component
	{
		public struct Particle { public uint randomSeed { get; set; } }
		public struct MinMaxCurve { internal float constant; public MinMaxCurve(float constant) { this.constant = constant; } }
		public struct EmissionModule
		{
			internal ParticleSystem system;
			public MinMaxCurve rate { get { return system.m_Rate; } set { system.m_Rate = value; } }
		}

		internal MinMaxCurve m_Rate = new MinMaxCurve(10f);
		const float duration = 5f;
		float m_StopTime = float.NegativeInfinity;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public bool isPlaying { get { return Time.time < m_StopTime; } }
		/// <summary>
		/// Always 0, because no particles are simulated, whereas Unity counts the live particles.
		/// </summary>
		public int particleCount { get { return 0; } }
		public EmissionModule emission { get { return new EmissionModule { system = this }; } }
		/// <summary>
		/// Play() starts only this system, whereas Unity's parameterless Play also starts the
		/// children, and playback always ends after duration, whereas a looping Unity system keeps
		/// playing until stopped.
		/// </summary>
		public void Play() { m_StopTime = Time.time + duration; }
		public void Play(bool withChildren) { foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) ps.Play(); }
		/// <summary>
		/// Does nothing, whereas Unity removes the live particles.
		/// </summary>
		public void Clear(bool withChildren = true) { }
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) if (ps.isPlaying) return true;
			return false;
		}
		public int GetParticles(Particle[] particles) { return 0; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 size { get { return new Vector2(width, height); } }
	}

	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min { get { return center - size / 2f; } }
		public Vector3 max { get { return center + size / 2f; } }
		public void Encapsulate(Vector3 p)
		{
			Vector3 lo = Vector3.Min(min, p), hi = Vector3.Max(max, p);
			center = (lo + hi) / 2f;
			size = hi - lo;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
	}

	public static class Physics
	{
		// A ray through the screen hits the collider of the object the host is touching this frame, if it has one.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			// The ray and maxDistance are ignored, and a disabled collider still counts as hit,
			// unlike in Unity.
			Collider hit = EngineHost.touchDown != null ? EngineHost.touchDown.GetComponent<Collider>() : null;
			hitInfo = hit != null ? new RaycastHit { collider = hit, point = hit.transform.position } : default(RaycastHit);
			return hit != null;
		}
	}
}
