// Stand-in for Unity's Animator and ParticleSystem: no clips play and no particles fly. The Animator
// stores its parameters and the state last asked for on each layer; a state's normalizedTime is the
// time since it began (each state counts as a one-second clip, scaled by speed). It holds the
// characters' controller in its plainest form: a bool bTorso<State> turning true enters <State> on
// layer 1, b<State> on layer 0.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms }

	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_NormalizedTime;

		public bool IsName(string name) { return m_Name != null && m_Name == name; }
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly Dictionary<int, string> m_States = new Dictionary<int, string>();
		readonly Dictionary<int, float> m_StateStart = new Dictionary<int, float>();

		public float speed = 1f;
		public AnimatorCullingMode cullingMode;
		public bool applyRootMotion;
		public RuntimeAnimatorController runtimeAnimatorController;

		public void SetBool(string name, bool value)
		{
			if (value && !GetBool(name) && name.StartsWith("b"))
				Play(name.Substring(name.StartsWith("bTorso") ? 6 : 1), name.StartsWith("bTorso") ? 1 : 0);
			m_Params[name] = value;
		}
		public bool GetBool(string name) { object o; return m_Params.TryGetValue(name, out o) && o is bool && (bool)o; }

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			if (layer < 0) layer = 0;
			m_States[layer] = stateName;
			m_StateStart[layer] = Time.time - normalizedTime / (speed != 0f ? speed : 1f);
		}
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = 0f)
		{
			Play(stateName, layer, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			string name;
			if (m_States.TryGetValue(layerIndex, out name))
			{
				info.m_Name = name;
				info.m_NormalizedTime = (Time.time - m_StateStart[layerIndex]) * speed;
			}
			return info;
		}
	}

	public struct ParticleCollisionEvent
	{
		public Component colliderComponent;
	}

	public static class ParticlePhysicsExtensions
	{
		public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
		{
			collisionEvents.Clear();
			return 0;
		}
	}

	public class ParticleSystem : Component
	{
		public void Stop() { }
		public void Stop(bool withChildren) { }
		public void Emit(int count) { }
	}
}
