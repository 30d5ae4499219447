// Stand-in for the engine's built-in components and assets (renderers, materials, meshes, legacy Animation,
// Animator, audio, physics bodies and colliders, legacy particles, GUIText, Camera, TextAsset, AssetBundle).
// Nothing is rendered or heard: each holds the values the code sets and reports them back (Host's physics
// step moves rigid bodies).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; foreach (var kv in source.colors) colors[kv.Key] = kv.Value; }
		public Texture mainTexture { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string property, Color c) => colors[property] = c;
		public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		readonly List<int[]> submeshes = new List<int[]> { new int[0] };
		public int subMeshCount { get => submeshes.Count; set { while (submeshes.Count < value) submeshes.Add(new int[0]); while (submeshes.Count > Math.Max(1, value)) submeshes.RemoveAt(submeshes.Count - 1); } }
		public int[] triangles { get => submeshes.SelectMany(s => s).ToArray(); set { submeshes.Clear(); submeshes.Add(value ?? new int[0]); } }
		public int[] GetTriangles(int submesh) => submeshes[submesh];
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// This getter returns the shared mesh itself, unlike Unity, whose mesh getter first gives
		/// the filter its own copy.
		/// </summary>
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material[] mats = new Material[0];
		bool instanced;
		public Material[] sharedMaterials { get => mats; set { mats = value ?? new Material[0]; instanced = false; } }
		public Material[] materials
		{
			get
			{
				if (!instanced) { mats = mats.Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; }
				return mats;
			}
			set { mats = value ?? new Material[0]; instanced = true; }
		}
		public Material material
		{
			get { if (mats.Length == 0) { mats = new[] { new Material() }; instanced = true; } return materials[0]; }
			set { mats = new[] { value }; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public class ParticleRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) => Array.Resize(ref positions, count);
		public void SetPosition(int index, Vector3 p) => positions[index] = p;
	}

	public class AnimationClip : Object { public float length = 1f; }

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		/// <summary>The clip last played or crossfaded to.</summary>
		public string playing;
		/// <summary>
		/// Any name gets a state, made on first use, unlike Unity, which returns null for a clip
		/// the component does not hold.
		/// </summary>
		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState { name = name };
		public bool Play() => Play(clip != null ? clip.name : "default");
		/// <summary>
		/// This always returns true and only records the name, unlike Unity, which returns false
		/// when it has no clip to play.
		/// </summary>
		public bool Play(string name) { playing = name; _ = this[name]; return true; }
		public void CrossFade(string name) => Play(name);
		public void CrossFade(string name, float fadeLength) => Play(name);
		public bool IsPlaying(string name) => playing == name;
		public bool isPlaying => playing != null;
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		/// <summary>The state's name, bare or with its layer's path, as the engine answers.</summary>
		public bool IsName(string name) => state == name || "Base Layer." + state == name;
	}

	public class Animator : Behaviour
	{
		/// <summary>The current state: the trigger or bool last set on, or what the host sets where the
		/// controller's own transitions would lead (such as "Idle").</summary>
		public string state = "";
		public float speed = 1f;
		/// <summary>
		/// The trigger's name becomes the state at once, unlike Unity, where a trigger only feeds
		/// the controller's transitions.
		/// </summary>
		public void SetTrigger(string name) => state = name;
		public void SetBool(string name, bool value) { if (value) state = name; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state };
		public void CrossFade(string name, float transition) => state = name;
		public void Play(string name) => state = name;
		public void StopPlayback() { }
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		/// <summary>A blank placeholder clip named after its asset.</summary>
		public static AudioClip Blank(string name, float length = 1f) => new AudioClip { name = name, length = length };
	}

	/// <summary>Plays nothing: a clip "plays" on the unscaled clock until its length has passed (unless looping),
	/// it is stopped or paused; Play after Pause resumes where it was.</summary>
	public class AudioSource : Behaviour
	{
		AudioClip current;
		public AudioClip clip { get => current; set { if (value != current) { playing = false; position = 0; } current = value; } }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public int priority { get; set; } = 128;
		bool playing;
		float startedAt, position;
		public float time
		{
			get => playing ? Time.realtimeSinceStartup - startedAt : position;
			set { position = value; startedAt = Time.realtimeSinceStartup - value; }
		}
		public bool isPlaying => playing && current != null && (loop || time < current.length);
		public void Play()
		{
			if (current == null) return;
			if (playing || !(position > 0 && position < current.length)) position = 0;
			startedAt = Time.realtimeSinceStartup - position;
			playing = true;
		}
		public void Stop() { playing = false; position = 0; }
		public void Pause() { if (playing) { position = time; playing = false; } }
	}

	public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;
		/// <summary>Forces and torques added, summed; the host's physics step turns the body by the torque.</summary>
		public Vector3 force, torque;
		/// <summary>
		/// Added forces are only summed, and the host's step never turns them into velocity, unlike
		/// Unity, where they change the body's velocity.
		/// </summary>
		public void AddRelativeForce(Vector3 f) => force += transform.TransformDirection(f);
		public void AddTorque(Vector3 t) => torque += t;
		public void AddRelativeTorque(Vector3 t) => torque += transform.TransformDirection(t);
		public void AddRelativeTorque(float x, float y, float z) => AddRelativeTorque(new Vector3(x, y, z));
		/// <summary>
		/// Radius and distance are ignored, and the body is pushed with the full force away from
		/// the point; Unity weakens the force with distance and gives none beyond the radius.
		/// </summary>
		public void AddExplosionForce(float f, Vector3 pos, float radius) => force += (transform.position - pos).normalized * f;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
	public class BoxCollider : Collider { public Vector3 size = Vector3.one, center; }

	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	/// <summary>Moves its transform; the ground is a plane at groundHeight (or at the top of groundCollider, which
	/// then gets the OnControllerColliderHit of a landing move) that it cannot pass below.</summary>
	public class CharacterController : Collider
	{
		public float groundHeight;
		public Collider groundCollider;
		public CollisionFlags collisionFlags { get; private set; }
		public bool isGrounded => (collisionFlags & CollisionFlags.Below) != 0;
		public Vector3 velocity { get; private set; }
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position, p = start + motion;
			float ground = groundCollider ? groundCollider.transform.position.y : groundHeight;
			collisionFlags = CollisionFlags.None;
			// Only the ground plane stops a move, and only a move heading down or level; unlike
			// Unity's controller, nothing else blocks it, so Sides and Above are never set.
			if (p.y <= ground && motion.y <= 0) { p.y = ground; collisionFlags = CollisionFlags.Below; }
			transform.position = p;
			if (groundCollider && collisionFlags == CollisionFlags.Below)
				gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = groundCollider, moveDirection = motion.normalized, normal = Vector3.up, point = p }, SendMessageOptions.DontRequireReceiver);
			velocity = Time.deltaTime > 0 ? (p - start) / Time.deltaTime : Vector3.zero;
			return collisionFlags;
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public Vector3 moveDirection, normal, point;
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
	}

	/// <summary>Legacy particle emitter: `emit` and `enabled` as set, and particles emitted minus cleared.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public bool enabled { get; set; } = true;
		public int particleCount { get; set; }
		public void Emit() => particleCount++;
		public void Emit(int count) => particleCount += count;
		public void ClearParticles() => particleCount = 0;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public int particleCount { get; set; }
		public void Play() { isPlaying = true; particleCount = Math.Max(particleCount, 1); }
		public void Stop() => isPlaying = false;
		public void Clear() => particleCount = 0;
		public void Emit(int count) => particleCount += count;
		/// <summary>
		/// Particles never expire here, so after Stop the system stays alive until Clear; in Unity
		/// particles die out and IsAlive turns false.
		/// </summary>
		public bool IsAlive() => isPlaying || particleCount > 0;
	}

	public class GUIText : Behaviour { public string text = ""; }

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
		public Rect pixelRect = new Rect(0, 0, Screen.width, Screen.height);
		public int cullingMask = -1;
	}

	public class TextAsset : Object
	{
		public string text { get; set; } = "";
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}

	/// <summary>A bundle of named assets (downloaded bundles are built from what the server sent).</summary>
	public class AssetBundle : Object
	{
		public readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public Object Load(string name, Type type) => assets.TryGetValue(name, out var o) && type.IsInstanceOfType(o) ? o : null;
		public Object Load(string name) => assets.TryGetValue(name, out var o) ? o : null;
		public bool Contains(string name) => assets.ContainsKey(name);
	}
}
