// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform.
using System;

namespace UnityEngine
{
	public class Transform : Component
	{
	}

	public class RectTransform : Transform
	{
	}
}
