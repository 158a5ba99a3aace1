/*
 * Attribute for methods, allowed once each; its constructor takes a Type and keeps nothing.
 */
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
