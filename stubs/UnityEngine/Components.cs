// Stand-in for the Unity engine's built-in components. They hold what the scripts give them and
// draw nothing; a Rigidbody2D moves by its velocity under gravity but meets nothing (the host
// sends the collisions); an AudioSource prints what plays. Missing art and sound are blank
// placeholders that the host makes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;

		/// <summary>The camera on the active object tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		// An orthographic camera sees orthographicSize world units from its centre to the top edge.
		float Scale { get { return Screen.height / 2f / orthographicSize; } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Unlike Unity's cameras, this one is always orthographic and ignores its own
			// rotation; only its position and orthographicSize affect the mapping.
			return new Vector3((p.x - c.x) * Scale + Screen.width / 2f, (p.y - c.y) * Scale + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3((s.x - Screen.width / 2f) / Scale + c.x, (s.y - Screen.height / 2f) / Scale + c.y, s.z + c.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; }
	}

	public class Renderer : Component
	{
		Material _material;
		public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer
	{
	}

	public class Texture2D : Object
	{
		readonly Color[] pixels;
		readonly int width;

		public Texture2D(int width, int height)
		{
			this.width = width;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

		/// <summary>The block's pixels row by row, from its bottom-left corner.</summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				System.Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			return block;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// Unity's Sprite.Create also takes a rect and a pivot; this one keeps only the texture.
		/// </summary>
		public static Sprite Create(Texture2D texture) { return new Sprite { texture = texture }; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;

		internal void Simulate(float dt)
		{
			velocity.y -= 9.81f * gravityScale * dt;
			transform.position += new Vector3(velocity.x * dt, velocity.y * dt, 0);
			transform.eulerAngles.z += angularVelocity * dt;
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class SpringJoint2D : Behaviour
	{
		/// <summary>
		/// Unlike Unity's SpringJoint2D, this applies no spring force to the connected body.
		/// </summary>
		public Rigidbody2D connectedBody;
	}

	public class Collision2D
	{
		public GameObject gameObject { get; }
		public Collision2D(GameObject other) { gameObject = other; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, int> ints = new Dictionary<string, int>();
		public float speed = 1f;

		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }

		internal override Component Copy()
		{
			Animator a = (Animator)base.Copy();
			a.ints = new Dictionary<string, int>(ints);
			return a;
		}
	}

	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		public float speed = 1f;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }
		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState(); }
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name) { return new AudioClip { name = name }; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute, loop;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			// isPlaying turns true at once, without waiting out the delay. It stays true until
			// Stop, whereas in Unity it turns false when a non-looping clip ends.
			isPlaying = true;
			if (!mute && clip != null) Debug.Log("Sound: " + clip.name + (loop ? " (loop)" : "") + (delay > 0 ? " after " + delay + " s" : ""));
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			if (!mute && oneShot != null) Debug.Log("Sound: " + oneShot.name);
		}

		public void Stop() { isPlaying = false; }
	}
}
