/*
 * Pairs a target object with a reflected MethodInfo, the two inputs MethodInfo.Invoke needs.
 */
using System.Reflection;

public struct GameEventHandler
{
	public object obj;

	public MethodInfo methodInfo;
}
