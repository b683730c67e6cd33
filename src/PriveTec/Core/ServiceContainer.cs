/*
 * Static registry with one service per type. The key is the type argument, so adding again
 * replaces the old entry, and a missing type returns default.
 */
using System;
using System.Collections.Generic;

namespace PriveTec.Core
{
	public class ServiceContainer
	{
        private static Dictionary<Type, object> collection = new Dictionary<Type, object>();

		public static void AddService<T>(T provider)
		{
			collection[typeof(T)] = provider;
		}

		public static T GetService<T>()
		{
			object provider = null;

			if(collection.TryGetValue(typeof(T), out provider))
			{
				return (T)provider;
			}

			return default(T);
		}
	}
}
