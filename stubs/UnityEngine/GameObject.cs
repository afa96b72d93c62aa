// Stand-in for UnityEngine.GameObject: activation, components, tags, Find, CreatePrimitive.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's GameObject: each new object registers itself with Engine in the active
	/// scene, SetActive reports to Engine only when activeInHierarchy actually flips, and component
	/// lookups scan the m_Components list and walk the transform tree. PrimitiveType offers only
	/// Cube and Plane, unlike Unity, which also has Sphere, Capsule, Cylinder and Quad.
	/// </summary>
	public enum PrimitiveType { Cube, Plane }

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal Engine.SceneData m_Scene;
		// A blank stand-in for missing art/prefabs: GetComponent adds what is asked for.
		internal bool m_IsPlaceholder;
		// A scene line's prefab: kept inactive in its scene, its copies start active as a prefab's do.
		internal bool m_IsPrefab;

		public int layer;
		public string tag = "Untagged";
		public bool isStatic;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			m_Scene = Engine.ActiveScene;
			Engine.GameObjects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf)
					return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.m_GameObject.activeInHierarchy;
			}
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (!was && now)
				Engine.Activate(this);
			else if (was && !now)
				Engine.Deactivate(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.GameObjects)
				{
					if (go.m_Transform.m_Parent != null || go.m_Name != rootName || !go.activeInHierarchy)
						continue;
					Transform t = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.GameObjects)
				if (go.m_Name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponentByName("MeshFilter");
			go.AddComponentByName("MeshRenderer");
			switch (type)
			{
				case PrimitiveType.Cube: go.AddComponentByName("BoxCollider"); break;
				default: go.AddComponentByName("MeshCollider"); break;
			}
			// Unity's plane: 10 by 10 units, flat, its collider's mesh the same.
			if (type == PrimitiveType.Plane)
			{
				// The plane mesh here holds only two corner vertices and no triangles, unlike
				// Unity's built-in plane, whose mesh is a full grid of vertices and triangles.
				Mesh plane = new Mesh { vertices = new[] { new Vector3(-5f, 0f, -5f), new Vector3(5f, 0f, 5f) } };
				go.GetComponent<MeshFilter>().sharedMesh = plane;
				go.GetComponent<MeshCollider>().sharedMesh = plane;
			}
			return go;
		}

		void AddComponentByName(string typeName)
		{
			Type t = typeof(GameObject).Assembly.GetType("UnityEngine." + typeName);
			if (t != null)
				AddComponent(t);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType);
		}

		// Placeholders answer with a blank component of the asked type.
		Component Placeholder(Component found, Type type)
		{
			if (found != null || !m_IsPlaceholder || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || m_Destroyed)
				return found;
			return Engine.AddPlaceholderComponent(this, type);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return Placeholder(null, type);
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					result.Add(c);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found, true);
			return Placeholder(found.Count > 0 ? found[0] : null, type);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found, false);
			return found.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> found, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
				{
					found.Add(c);
					if (firstOnly)
						return;
				}
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.CollectInChildren(type, includeInactive, found, firstOnly);
				if (firstOnly && found.Count > 0)
					return;
			}
		}

		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }

		public Component GetComponentInParent(Type type, bool includeInactive)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy)
					continue;
				foreach (Component c in t.m_GameObject.m_Components)
					if (type.IsInstanceOfType(c))
						return c;
			}
			return Placeholder(null, type);
		}

		static T[] Cast<T>(Component[] components)
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++)
				result[i] = (T)(object)components[i];
			return result;
		}
	}
}
