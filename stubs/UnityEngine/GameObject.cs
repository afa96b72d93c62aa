// Stand-in for UnityEngine.GameObject.
using System;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public GameObject() { }
		public GameObject(string name) { this.name = name; }
	}
}
