// Stand-in for the Unity engine's built-in components and assets (UnityEngine namespace):
// cameras with orthographic and perspective projection, renderers, meshes, materials, box
// colliders, text meshes, textures with real pixels, audio clips with real sample buffers, and
// the audio listener whose GameObject's filters the audio device pass feeds. Nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.camera;
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}
		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}
		public float aspect { get { Rect p = pixelRect; return p.height == 0 ? 1f : p.width / p.height; } }

		// Half extents of the view at distance z in front of the camera.
		Vector2 HalfExtents(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 e = HalfExtents(v.z);
			return transform.position + transform.right * ((v.x * 2f - 1f) * e.x) + transform.up * ((v.y * 2f - 1f) * e.y) + transform.forward * v.z;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			float z = Vector3.Dot(d, transform.forward);
			Vector2 e = HalfExtents(z);
			return new Vector3((Vector3.Dot(d, transform.right) / e.x + 1f) * 0.5f, (Vector3.Dot(d, transform.up) / e.y + 1f) * 0.5f, z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect p = pixelRect;
			return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
		/// <summary>
		/// This stub resets to the identity matrix. Unity instead returns to the projection the
		/// camera computes from its field of view or orthographic size, aspect and clip planes.
		/// </summary>
		public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }
	}

	public class Renderer : Component
	{
		internal Material material_;
		public bool enabled = true;
		public Material material
		{
			get { if (material_ == null) material_ = new Material((Shader)null); return material_; }
			set { material_ = value; }
		}
		/// <summary>
		/// Here sharedMaterial returns the same object as material, and that object is created on
		/// first read when none is set. In Unity, reading material gives the renderer its own copy
		/// of the shared material, so the two are different objects.
		/// </summary>
		public Material sharedMaterial { get { return material; } }
		/// World-space box: a text mesh's measured text, else the mesh's box, else a unit quad.
		public Bounds bounds
		{
			get
			{
				TextMesh tm = GetComponent<TextMesh>();
				Vector3 size;
				if (tm != null) size = tm.LocalSize();
				else
				{
					MeshFilter mf = GetComponent<MeshFilter>();
					size = mf != null && mf.mesh_ != null ? mf.mesh_.bounds.size : Vector3.one;
				}
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		/// <summary>
		/// Every name gives a new Shader in this stub, so Find never gives null. Unity returns null
		/// for a shader name it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public int renderQueue = 2000;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader; color = source.color; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; renderQueue = source.renderQueue;
			name = source.name;
		}
		/// <summary>
		/// This stub ignores property names. Every color goes to color, and every texture, offset
		/// and scale goes to the main texture's fields. SetFloat stores nothing and GetTexture
		/// always returns mainTexture. Unity keeps each named property separate.
		/// </summary>
		public void SetColor(string prop, Color c) { color = c; }
		public void SetFloat(string prop, float v) { }
		public void SetTexture(string prop, Texture t) { mainTexture = t; }
		public void SetTextureOffset(string prop, Vector2 o) { mainTextureOffset = o; }
		public void SetTextureScale(string prop, Vector2 s) { mainTextureScale = s; }
		public Texture GetTexture(string prop) { return mainTexture; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Vector3 min = vertices[0], max = vertices[0];
				foreach (Vector3 v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
		public void RecalculateBounds() { }
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		internal Mesh Copy()
		{
			return new Mesh
			{
				name = name, vertices = (Vector3[])vertices.Clone(), uv = (Vector2[])uv.Clone(), uv2 = (Vector2[])uv2.Clone(),
				normals = (Vector3[])normals.Clone(), colors = (Color[])colors.Clone(), triangles = (int[])triangles.Clone()
			};
		}
		/// A unit quad of four vertices in the XY plane, as a built-in quad mesh.
		public static Mesh Quad()
		{
			return new Mesh
			{
				vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) },
				uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
				colors = new[] { Color.white, Color.white, Color.white, Color.white },
				triangles = new[] { 0, 2, 1, 2, 3, 1 }
			};
		}
	}

	public class MeshFilter : Component
	{
		internal Mesh mesh_;
		public Mesh mesh { get { return mesh_; } set { mesh_ = value; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		// Slab test in the box's local space; t is the world distance along the ray.
		internal bool Intersect(Ray ray, out float t)
		{
			t = 0;
			Matrix4x4 w2l = transform.worldToLocalMatrix;
			Vector3 o = w2l.MultiplyPoint3x4(ray.origin) - center, d = w2l.MultiplyVector(ray.direction);
			Vector3 half = size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-9f)
				{
					if (o[i] < -half[i] || o[i] > half[i]) return false;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmax < 0) return false;
			t = tmin < 0 ? 0 : tmin;
			return true;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Font : Object
	{
		public Material material = new Material((Shader)null);
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1f;
		public int fontSize;
		public float lineSpacing = 1f;
		public Color color = Color.white;
		public bool richText = true;
		// No glyphs are drawn: each character is taken as half the line height wide.
		internal Vector3 LocalSize()
		{
			string[] lines = (text ?? "").Split('\n');
			float line = characterSize * (fontSize == 0 ? 13 : fontSize) * 0.1f;
			return new Vector3(lines.Max(l => l.Length) * line * 0.5f, lines.Length * line * lineSpacing, 0f);
		}
	}

	public class TextAsset : Object
	{
		public string text = "";
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
		public float mipMapBias;
	}

	/// Pixels held for real, row 0 at the bottom as in the engine.
	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void Apply(bool mips) { }
	}

	/// Sample data held for real, interleaved by channel.
	public class AudioClip : Object
	{
		float[] data = new float[0];
		int channels_ = 1, frequency_ = 44100;
		public int samples { get { return data.Length / channels_; } }
		public int channels { get { return channels_; } }
		public int frequency { get { return frequency_; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool is3D, bool stream)
		{
			return new AudioClip { name = name, data = new float[lengthSamples * channels], channels_ = channels, frequency_ = frequency };
		}
		public bool GetData(float[] buffer, int offsetSamples)
		{
			int start = offsetSamples * channels_;
			for (int i = 0; i < buffer.Length; i++) buffer[i] = data.Length == 0 ? 0f : data[(start + i) % data.Length];
			return true;
		}
		public bool SetData(float[] buffer, int offsetSamples)
		{
			int start = offsetSamples * channels_;
			for (int i = 0; i < buffer.Length && start + i < data.Length; i++) data[start + i] = buffer[i];
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		/// The last buffer the audio device pass sent through the listener's filters.
		public static float[] LastBuffer = new float[0];
	}

	public class AudioReverbFilter : Behaviour
	{
		public float decayTime = 1f, decayHFRatio = 0.5f, diffusion = 100f, density = 100f, hfReference = 5000f, lfReference = 250f;
	}
}
