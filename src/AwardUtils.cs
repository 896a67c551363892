/*
 * Creates Award instances by reflection from a bare class name in the Zalvevex namespace. It picks
 * between a (string reason) constructor and an (int amount, string reason) constructor, whichever
 * the type has, and returns null when the name does not resolve.
 */
using System;
using System.Reflection;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
	public static class AwardUtils
	{
		static Type[] constructor2Parameters = new Type[]{typeof(int), typeof(string)};
		static Type[] constructor1Parameters = new Type[]{typeof(string)};

		public static Award CreateFromClassName(string className, string reason)
		{
			var type = GetTypeByClassName(className);
			if (type == null) 
			{
				return null;
			}

			Award award = null;

			// This overload prefers the (reason) constructor and otherwise calls (1, reason), so
			// amount-based awards get amount 1. If neither constructor exists, Activator throws.
			var constructorInfo = type.GetConstructor(constructor1Parameters);
			if (constructorInfo != null) 
			{
				// The as-cast yields null if the resolved type is not an Award.
				award = Activator.CreateInstance(type, reason) as Award;
			} 
			else 
			{
				award = Activator.CreateInstance(type, 1, reason) as Award;
			}

			return award;
		}

		public static Award CreateFromClassName(string className, int amount, string reason)
		{
			var type = GetTypeByClassName(className);
			if (type == null) 
			{
				return null;
			}

			Award award = null;

			// This overload prefers (amount, reason), and types with only a (reason) constructor
			// silently ignore amount.
			var constructorInfo = type.GetConstructor(constructor2Parameters);
			if (constructorInfo != null) 
			{
				award = Activator.CreateInstance(type, amount, reason) as Award;
			} 
			else 
			{
				award = Activator.CreateInstance(type, reason) as Award;
			}

			return award;
		}

		public static Type GetTypeByClassName(string className)
		{
			// Looks only in namespace Zalvevex of Assembly-CSharp, so className must be the bare
			// class name without namespace.
			return Type.GetType("Zalvevex." + className + ", Assembly-CSharp");
		}

	}
}
