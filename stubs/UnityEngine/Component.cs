// Stand-in for UnityEngine.Component and UnityEngine.Behaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}
}
