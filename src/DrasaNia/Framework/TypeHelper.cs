/*
 * Type lookups by full name over every loaded assembly, and a delegate of a method's own shape
 * bound to a target (void(GameEvent) gives an Action<GameEvent>).
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DrasaNia.Framework
{
	public static class TypeHelper
	{
		public static Type GetType(string typeName)
		{
			Type type = Type.GetType(typeName);
			if (type != null)
			{
				return type;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(typeName);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		public static Delegate ToDelegate(MethodInfo method, object target)
		{
			Type[] types = method.GetParameters().Select(p => p.ParameterType).Concat(new[] { method.ReturnType }).ToArray();
			Type delegateType = Expression.GetDelegateType(types);
			return method.IsStatic ? Delegate.CreateDelegate(delegateType, method) : Delegate.CreateDelegate(delegateType, target, method);
		}
	}
}
