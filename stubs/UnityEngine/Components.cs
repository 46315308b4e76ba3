// Stand-in for Unity's built-in components: Camera, Light, AudioSource, GUIText, renderers, mesh filter and colliders.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5;
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.SceneObjects)
				{
					Camera c = go.tag == "MainCamera" ? go.GetComponent<Camera>() : null;
					if (c != null)
					{
						return c;
					}
				}
				return null;
			}
		}

		float Aspect => (float)Screen.width / Screen.height;

		/// <summary>
		/// Both projections treat the camera as orthographic whatever the orthographic flag holds,
		/// while Unity's default camera is perspective.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = p - t.position;
			return new Vector3((Vector3.Dot(d, t.right) / (orthographicSize * Aspect) + 1) * Screen.width / 2f,
				(Vector3.Dot(d, t.up) / orthographicSize + 1) * Screen.height / 2f, Vector3.Dot(d, t.forward));
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Transform t = transform;
			return t.position + t.right * ((p.x * 2f / Screen.width - 1) * orthographicSize * Aspect)
				+ t.up * ((p.y * 2f / Screen.height - 1) * orthographicSize) + t.forward * p.z;
		}
	}

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1;
	}

	public sealed class AudioSource : Behaviour
	{
		public float clipLength;
		float startedAt = float.NaN;

		/// <summary>
		/// No sound plays; isPlaying only compares the time since Play with clipLength, a length
		/// Unity takes from the assigned clip.
		/// </summary>
		public void Play()
		{
			startedAt = Time.time;
		}

		public bool isPlaying => Time.time - startedAt < clipLength;
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
	}

	public class Renderer : Component
	{
		public Material[] sharedMaterials { get; set; } = new Material[0];

		// as Unity does, reading material(s) gives this renderer its own copies, made once
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < sharedMaterials.Length; i++)
				{
					if (sharedMaterials[i] != null && sharedMaterials[i].owner != this)
					{
						sharedMaterials[i] = new Material(sharedMaterials[i]) { owner = this };
					}
				}
				return sharedMaterials;
			}
			set { sharedMaterials = value; }
		}

		public Material material
		{
			get { return sharedMaterials.Length > 0 ? materials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0)
				{
					sharedMaterials = new Material[1];
				}
				sharedMaterials[0] = value;
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Collider : Component
	{
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}
}
