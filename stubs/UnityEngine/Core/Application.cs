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
		/// <summary>
		/// Always LinuxPlayer here, whatever the host runs on; Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			Console.Error.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		public static void LogError(object message, Object context = null) => Application.Log(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Error);
		public static void LogException(Exception exception, Object context = null) =>
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
