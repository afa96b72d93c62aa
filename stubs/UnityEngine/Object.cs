// Stand-in for UnityEngine.Object (base of all engine objects).
using System;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
	}
}
