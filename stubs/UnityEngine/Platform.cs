// Stand-in for Unity's Application, Screen, Debug, Resources, Handheld and SceneManager (plain C#, no engine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	/// <summary>The device's answers; the host may set each one.</summary>
	public static class Application
	{
		static string dataPath;
		public static RuntimePlatform platform { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static string identifier { get; set; }
		public static NetworkReachability internetReachability { get; set; }

		/// <summary>By default a folder named after identifier in the user's local application data; created when read.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), identifier);
				Directory.CreateDirectory(p);
				return p;
			}
			set { dataPath = value; }
		}

		static Application() { Reset(); }

		internal static void Reset()
		{
			platform = RuntimePlatform.WindowsPlayer;
			systemLanguage = SystemLanguage.Japanese;
			identifier = "jp.lorvirex.escape";
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			dataPath = null;
		}

		/// <summary>Writes a blank 1x1 PNG (into persistentDataPath for a relative name).</summary>
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 326f;
		internal static void Reset() { width = 1080; height = 1920; dpi = 326f; }
	}

	public static class Debug
	{
		/// <summary>Kept in EngineHost.Log and written to the console.</summary>
		public static void Log(object message)
		{
			string line = message == null ? "Null" : message.ToString();
			EngineHost.Log.Add(line);
			Console.WriteLine(line);
		}
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("Movie: " + path + " (" + controlMode + ")");
			return true;
		}
	}

	/// <summary>
	/// Loads from the Resources folder beside the program: text files as TextAsset, .wav as AudioClip,
	/// and the prefabs the host registered. Null when missing.
	/// </summary>
	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab;
			if (EngineHost.prefabs.TryGetValue(path, out prefab) && systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return prefab;
			string key = systemTypeInstance.Name + ":" + path;
			Object found;
			if (cache.TryGetValue(key, out found)) return found;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(file) + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (Path.GetFileNameWithoutExtension(f) != Path.GetFileName(file)) continue;
				string ext = Path.GetExtension(f).ToLowerInvariant();
				if (ext == ".wav" && systemTypeInstance.IsAssignableFrom(typeof(AudioClip))) found = new AudioClip(Path.GetFileName(file), WavLength(f));
				else if ((ext == ".txt" || ext == ".csv") && systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) found = new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(file) };
				if (found != null) return cache[key] = found;
			}
			return null;
		}

		/// <summary>Seconds of sound from the RIFF header: data size / bytes per second (0 for an unreadable file).</summary>
		static float WavLength(string file)
		{
			try
			{
				byte[] b = File.ReadAllBytes(file);
				int rate = 0;
				for (long i = 12; i + 8 <= b.Length; )
				{
					string id = System.Text.Encoding.ASCII.GetString(b, (int)i, 4);
					long size = BitConverter.ToUInt32(b, (int)i + 4);
					if (id == "fmt ") rate = BitConverter.ToInt32(b, (int)i + 16);
					else if (id == "data" && rate > 0) return size / (float)rate;
					i += 8 + size + (size & 1);
				}
			}
			catch (Exception) { }
			return 0f;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string sceneName;
		public string name { get { return sceneName; } }
	}

	/// <summary>Scenes are the builders the host registered; a load happens at the start of the next frame.</summary>
	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { sceneName = EngineHost.activeScene }; }

		public static void LoadScene(string sceneName)
		{
			EngineHost.loads.Add(new AsyncOperation { scene = sceneName, prog = 0.9f, frame = -1 });
		}

		/// <summary>progress reaches 0.9 after a frame; the scene loads at the first frame start that finds allowSceneActivation true.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation { scene = sceneName, frame = EngineHost.frame };
			EngineHost.loads.Add(op);
			return op;
		}
	}
}
