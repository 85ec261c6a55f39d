// Stand-in for the Unity engine: Application, Debug (to stderr) and the Inspector attributes.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string persistentDataPath => AppContext.BaseDirectory;

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			Console.Error.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		public static void Log(object message, Object context = null) => Application.Log(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Log);
		public static void LogWarning(object message, Object context = null) => Application.Log(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Warning);
		public static void LogError(object message, Object context = null) => Application.Log(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Error);
		public static void LogException(Exception exception, Object context = null) =>
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}
}
