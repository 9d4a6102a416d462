// Part of the UnityEngine stand-in: the engine messages a component type implements, found by reflection
// (public or private, searched from the type up through its bases; the first found wins) and cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class Messages
	{
		public MethodInfo awake, onEnable, start, update, lateUpdate, onDisable, onDestroy,
			onApplicationPause, onApplicationQuit;

		static readonly Dictionary<Type, Messages> _cache = new Dictionary<Type, Messages>();

		public static Messages of(Type type)
		{
			Messages m;
			if (_cache.TryGetValue(type, out m)) return m;
			m = new Messages();
			m.awake = find(type, "Awake");
			m.onEnable = find(type, "OnEnable");
			m.start = find(type, "Start");
			m.update = find(type, "Update");
			m.lateUpdate = find(type, "LateUpdate");
			m.onDisable = find(type, "OnDisable");
			m.onDestroy = find(type, "OnDestroy");
			m.onApplicationPause = find(type, "OnApplicationPause", typeof(bool));
			m.onApplicationQuit = find(type, "OnApplicationQuit");
			_cache[type] = m;
			return m;
		}

		static MethodInfo find(Type type, string name, params Type[] args)
		{
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				MethodInfo mi = t.GetMethod(name, flags, null, args, null);
				if (mi != null && !mi.IsGenericMethodDefinition) return mi;
			}
			return null;
		}
	}
}
