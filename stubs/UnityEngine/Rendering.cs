// Stand-in for Unity's rendering types (Renderer, Material, Shader, Texture, Mesh, Camera,
// LODGroup, TextMesh): they hold their values; nothing is drawn. Camera does the real view math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat }
	public enum FogMode { Linear = 1, ExponentialSquared }
	public enum TextAlignment { Left, Center }
	public enum TextAnchor { UpperLeft, MiddleCenter }
	public enum FontStyle { Normal, Bold }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name yields a shader, made once per name and then reused; Unity's Shader.Find
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_Found.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				s_Found[name] = s;
			}
			return s;
		}
		/// <summary>
		/// Both keyword calls do nothing here, where Unity turns a global shader keyword on or off.
		/// </summary>
		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }
	}

	public class Material : Object
	{
		// Replaced on each write, never changed in place, so a copy made by Instantiate shares nothing.
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		internal Renderer m_Owner; // the renderer that made this copy through .material

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Props = source.m_Props;
		}

		/// <summary>
		/// Write-only in this stub, while Unity's Material.color can also be read.
		/// </summary>
		public Color color { set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		void Set(string name, object value)
		{
			Dictionary<string, object> props = new Dictionary<string, object>(m_Props);
			props[name] = value;
			m_Props = props;
		}
		T Get<T>(string name) { object o; return m_Props.TryGetValue(name, out o) && o is T ? (T)o : default(T); }

		public void SetColor(string name, Color value) { Set(name, value); }
		public Color GetColor(string name) { return Get<Color>(name); }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetVector(string name, Vector4 value) { Set(name, value); }
		public Vector4 GetVector(string name) { return Get<Vector4>(name); }
		public void SetTexture(string name, Texture value) { Set(name, value); }
		public Texture GetTexture(string name) { return Get<Texture>(name); }
		public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
	}

	public sealed class MaterialPropertyBlock
	{
		internal Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public void SetColor(string name, Color value) { m_Values[name] = value; }
		public void SetTexture(string name, Texture value) { m_Values[name] = value; }
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public float mipMapBias;
		public int anisoLevel = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>
		/// No pixel is stored and Apply does nothing, where Unity writes the pixel and uploads the
		/// texture on Apply.
		/// </summary>
		public void SetPixel(int x, int y, Color color)
		{
		}
		public void Apply() { }
	}

	public class Sprite : Object
	{
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;

		public Vector3[] vertices { get { return m_Vertices; } set { m_Vertices = value; RecalculateBounds(); } }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		// one plain material until the scene or the code gives others
		Material[] m_Materials = { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
		MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

		public bool enabled = true;
		public int lightmapIndex = -1;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { m_Materials = new Material[] { value }; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}
		// Like Unity: reading them gives this renderer its own copies of the materials it does not own yet.
		public Material material
		{
			get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { sharedMaterials = value; }
		}
		void Instance()
		{
			Material[] copies = (Material[])m_Materials.Clone();
			for (int i = 0; i < copies.Length; i++)
				if (copies[i] != null && copies[i].m_Owner != this)
				{
					copies[i] = new Material(copies[i]);
					copies[i].name = m_Materials[i].name + " (Instance)";
					copies[i].m_Owner = this;
				}
			m_Materials = copies;
		}

		/// <summary>
		/// A zero-size box at the transform's position, where Unity gives the world-space box
		/// around what the renderer draws.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public void GetPropertyBlock(MaterialPropertyBlock properties)
		{
			properties.m_Values = new Dictionary<string, object>(m_Block.m_Values);
		}
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			m_Block = new MaterialPropertyBlock();
			if (properties != null) m_Block.m_Values = new Dictionary<string, object>(properties.m_Values);
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public bool updateWhenOffscreen;
	}

	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public Renderer[] renderers;
	}

	public class LODGroup : Component
	{
		/// <summary>
		/// The LOD levels are dropped here; Unity sets them on the group.
		/// </summary>
		public void SetLODs(LOD[] lods) { }
	}

	public sealed class StaticBatchingUtility
	{
		/// <summary>
		/// Does nothing, where Unity combines the static meshes under the root into batches.
		/// </summary>
		public static void Combine(GameObject staticBatchRoot) { }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public int fontSize;
		public FontStyle fontStyle;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		[Obsolete("Property near has been deprecated. Use Camera.nearClipPlane instead.")]
		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }

		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// OpenGL convention as Unity: the camera looks down -z in camera space.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.identity;
				flip.m22 = -1f;
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}
		public Matrix4x4 cullingMatrix
		{
			// A culling matrix given here is ignored, and ResetCullingMatrix has nothing to undo;
			// Unity culls with the matrix set.
			set { }
		}
		public void ResetCullingMatrix() { }

		public Ray ViewportPointToRay(Vector3 position)
		{
			float sx = position.x * 2f - 1f, sy = position.y * 2f - 1f;
			Quaternion rot = transform.rotation;
			if (orthographic)
			{
				Vector3 o = new Vector3(sx * orthographicSize * aspect, sy * orthographicSize, nearClipPlane);
				return new Ray(transform.position + rot * o, rot * Vector3.forward);
			}
			float tan = Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			Vector3 dir = new Vector3(sx * tan * aspect, sy * tan, 1f);
			return new Ray(transform.position + rot * (dir * nearClipPlane), rot * dir);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (orthographic)
				return new Vector3((local.x / (orthographicSize * aspect) + 1f) * 0.5f, (local.y / orthographicSize + 1f) * 0.5f, local.z);
			float tan = Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			return new Vector3((local.x / (local.z * tan * aspect) + 1f) * 0.5f, (local.y / (local.z * tan) + 1f) * 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }
	}
}
