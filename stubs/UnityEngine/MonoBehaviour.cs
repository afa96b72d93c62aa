// Stand-in for UnityEngine.MonoBehaviour.
using System;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
	}
}
