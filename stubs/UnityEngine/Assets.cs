// Stand-in for Unity's assets: Mesh, Material, Texture, Texture2D, Cubemap, MovieTexture.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		List<int[]> subs = new List<int[]> { new int[0] };
		public Vector2[] uv { get; set; }
		public Vector3[] normals { get; set; }
		public Vector4[] tangents { get; set; }
		public Bounds bounds { get; private set; }

		public Vector3[] vertices
		{
			get { return verts; }
			set
			{
				verts = value ?? new Vector3[0];
				Bounds b = new Bounds();
				for (int i = 0; i < verts.Length; i++)
				{
					Vector3 v = verts[i];
					b.min = i == 0 ? v : new Vector3(Math.Min(b.min.x, v.x), Math.Min(b.min.y, v.y), Math.Min(b.min.z, v.z));
					b.max = i == 0 ? v : new Vector3(Math.Max(b.max.x, v.x), Math.Max(b.max.y, v.y), Math.Max(b.max.z, v.z));
				}
				bounds = b;
			}
		}

		public int subMeshCount
		{
			get { return subs.Count; }
			set
			{
				while (subs.Count < value)
				{
					subs.Add(new int[0]);
				}
				subs.RemoveRange(value, subs.Count - value);
			}
		}

		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				subs.ForEach(all.AddRange);
				return all.ToArray();
			}
			set
			{
				subs = new List<int[]> { value ?? new int[0] };
			}
		}

		public void SetTriangles(int[] tris, int submesh)
		{
			subs[submesh] = tris ?? new int[0];
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(verts[t[i + 1]] - verts[t[i]], verts[t[i + 2]] - verts[t[i]]).normalized;
				n[t[i]] += f;
				n[t[i + 1]] += f;
				n[t[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++)
			{
				n[i] = n[i].normalized;
			}
			normals = n;
		}
	}

	public class Material : Object
	{
		HashSet<string> props = new HashSet<string> { "_Color", "_MainTex" };
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		internal Renderer owner;

		/// <summary>
		/// Unlike Unity, which takes property names from the shader, HasProperty here knows only
		/// _Color, _MainTex and the names passed to this constructor.
		/// </summary>
		public Material(string name, params string[] shaderProperties)
		{
			this.name = name;
			props.UnionWith(shaderProperties);
		}

		public Material(Material source)
		{
			name = source.name;
			props = new HashSet<string>(source.props);
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return scales.TryGetValue("_MainTex", out Vector2 v) ? v : Vector2.one; }
			set { SetTextureScale("_MainTex", value); }
		}

		public bool HasProperty(string p) => props.Contains(p);
		public Color GetColor(string p) => colors.TryGetValue(p, out Color c) ? c : Color.white;
		public void SetColor(string p, Color c) => colors[p] = c;
		public float GetFloat(string p) => floats.TryGetValue(p, out float f) ? f : 0;
		public void SetFloat(string p, float f) => floats[p] = f;
		public Texture GetTexture(string p) => textures.TryGetValue(p, out Texture t) ? t : null;
		public void SetTexture(string p, Texture t) => textures[p] = t;
		public void SetTextureScale(string p, Vector2 s) => scales[p] = s;
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>
		/// The format and mipmap arguments are ignored here, while Unity uses them for pixel
		/// storage and mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public Color[] GetPixels() => (Color[])pixels.Clone();

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		/// <summary>
		/// This body is empty because pixels live only in the array, whereas Unity's Apply uploads
		/// them to the GPU.
		/// </summary>
		public void Apply()
		{
		}

		// there is no renderer: the screen is the main camera's background everywhere
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Camera cam = Camera.main;
			Color bg = cam != null ? cam.backgroundColor : Color.black;
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					if (destX + x < width && destY + y < height)
					{
						pixels[(destY + y) * width + destX + x] = bg;
					}
				}
			}
		}
	}

	public sealed class Cubemap : Texture
	{
		public Cubemap(string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// Unlike Unity, no video frames are decoded; playback is only timed against Time.time from
	/// Play, and with loop set, isPlaying stays true after the first Play.
	/// </summary>
	public sealed class MovieTexture : Texture
	{
		internal float length;
		public bool loop { get; set; }
		float startedAt = float.NaN;

		public MovieTexture(string name, float seconds)
		{
			this.name = name;
			length = seconds;
		}

		public void Play()
		{
			if (!isPlaying)
			{
				startedAt = Time.time;
			}
		}

		public bool isPlaying => loop ? !float.IsNaN(startedAt) : Time.time - startedAt < length;
	}
}
