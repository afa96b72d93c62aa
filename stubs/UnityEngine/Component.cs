// Stand-in for UnityEngine.Component and UnityEngine.Behaviour.

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_Enabled; // OnEnable ran and OnDisable has not yet

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(false); }
	}

	public class Behaviour : Component
	{
		internal bool m_EnabledSelf = true;

		public bool enabled
		{
			get { return m_EnabledSelf; }
			set
			{
				if (m_EnabledSelf == value)
					return;
				m_EnabledSelf = value;
				if (m_Destroyed || m_GameObject == null || !m_Awoken || !m_GameObject.activeInHierarchy)
					return;
				if (value)
					Engine.Enable(this);
				else
					Engine.Disable(this);
			}
		}
	}
}
