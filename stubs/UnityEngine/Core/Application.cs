// Stand-in for UnityEngine.Application, Debug, PlayerPrefs, SystemInfo, StackTraceUtility, UnityException and
// their enums (Unity engine). Debug lines go to EngineHost.Log; PlayerPrefs are saved as a file in persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
		Hugarian = Hungarian
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static string s_PersistentDataPath;

		public static event LogCallback logMessageReceived;

		public static string persistentDataPath { get { if (s_PersistentDataPath == null) Reset(null); return s_PersistentDataPath; } }
		public static string version => EngineHost.Version;
		/// <summary>
		/// This is always LinuxPlayer here, whatever machine runs the code.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		/// <summary>
		/// Neither call opens or quits anything here; each only writes a log line, whereas Unity
		/// opens the link or closes the player.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		public static void Quit() => Debug.Log("Application.Quit");

		internal static void Reset(string path)
		{
			// With no path given, the folder is PersistentData under the working directory,
			// created if absent. Unity picks its own folder for each application.
			s_PersistentDataPath = Path.GetFullPath(path ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData"));
			Directory.CreateDirectory(s_PersistentDataPath);
			logMessageReceived = null;
		}

		internal static void Received(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
		internal static bool HasLogHandlers => logMessageReceived != null;
	}

	public static class Debug
	{
		static bool s_InHandler;

		public static void Log(object message) => Write(LogType.Log, message);
		/// <summary>
		/// The context object is ignored by every overload that takes one.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogException(Exception exception, Object context = null)
			=> Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace, exception.ToString());
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		/// <summary>
		/// This draws nothing, whereas Unity shows the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }

		static void Write(LogType type, object message)
		{
			string text = message?.ToString() ?? "Null";
			Write(type, text, Application.HasLogHandlers ? StackTraceUtility.ExtractStackTrace() : "", text);
		}

		static void Write(LogType type, string condition, string stackTrace, string text)
		{
			string line = (type == LogType.Log ? "Log: " : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ") + text;
			EngineHost.s_Log.Add(line);
			if (EngineHost.EchoLog)
				Console.Error.WriteLine(line);
			if (s_InHandler)
				return;
			s_InHandler = true;
			try { Application.Received(condition, stackTrace, type); }
			catch (Exception) { }
			finally { s_InHandler = false; }
		}
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() => new System.Diagnostics.StackTrace(1, true).ToString();
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception innerException) : base(message, innerException) { }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This is fixed at 4096 megabytes rather than read from the machine.
		/// </summary>
		public static int systemMemorySize => 4096;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_File;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null)
					return s_Values;
				s_File = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				s_Values = new Dictionary<string, object>();
				if (File.Exists(s_File))
					foreach (JProperty p in JObject.Parse(File.ReadAllText(s_File)).Properties())
						s_Values[p.Name] = p.Value.Type == JTokenType.Integer ? (int)p.Value : (object)(string)p.Value;
				return s_Values;
			}
		}

		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void DeleteAll() => Values.Clear();

		public static void Save()
		{
			var o = new JObject();
			foreach (KeyValuePair<string, object> kv in Values)
				o[kv.Key] = new JValue(kv.Value);
			File.WriteAllText(s_File, o.ToString());
		}

		// Unity writes the preferences when the app quits; EngineHost.Reset is that moment here.
		internal static void Flush()
		{
			if (s_Values != null && Directory.Exists(Path.GetDirectoryName(s_File)))
				Save();
			s_Values = null;
		}
	}
}
