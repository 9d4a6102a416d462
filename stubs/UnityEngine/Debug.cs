// Stand-in for UnityEngine's Debug: messages go to standard error with a "[unity ...]" prefix (so the host's
// screen output on standard output stays clean); errors are kept for tests. isDebugBuild is false (a release
// build).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception,
	}

	public static class Debug
	{
		// Errors and exceptions (message text) since the last EngineLoop.Reset.
		public static readonly List<string> errors = new List<string>();

		// Echo to standard error (on by default).
		public static bool echo = true;

		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { write(LogType.Log, message, null); }

		public static void Log(object message, Object context) { write(LogType.Log, message, context); }

		public static void LogWarning(object message) { write(LogType.Warning, message, null); }

		public static void LogWarning(object message, Object context) { write(LogType.Warning, message, context); }

		public static void LogError(object message) { write(LogType.Error, message, null); }

		public static void LogError(object message, Object context) { write(LogType.Error, message, context); }

		public static void LogException(Exception exception) { write(LogType.Exception, exception, null); }

		public static void LogException(Exception exception, Object context) { write(LogType.Exception, exception, context); }

		internal static void clear()
		{
			errors.Clear();
		}

		static void write(LogType type, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			if (!ReferenceEquals(context, null)) text += " [" + context.name + "]";
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) errors.Add(text);
			if (echo) Console.Error.WriteLine("[unity " + type.ToString().ToLowerInvariant() + "] " + text);
		}
	}
}
