/*
 * Returns the name of the method behind a delegate, read from its Method property, with overloads
 * for parameterless and one-argument Func and for Action.
 */
using System;

public static class DebugUtils 
{
	public static string GetFunctionName<T>(Func<T> func)
	{
		return func.Method.Name;
	}

	public static string GetFunctionName<T1, T2>(Func<T1, T2> func)
	{
		return func.Method.Name;
	}

	public static string GetFunctionName(Action func)
	{
		return func.Method.Name;
	}

	public static string GetCallingFunctionName ()
	{
		return "";
	}
}
