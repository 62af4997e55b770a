// Stand-in for Unity's runtime services: Time, Input, PlayerPrefs, Debug, Screen, Application, Random, JsonUtility, WWW, the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine {
	public static class Time {
		public static float time;
		public static float deltaTime;
	}

	public enum KeyCode {
		None,
		Escape
	}

	public static class Input {
		internal static KeyCode keyUp = KeyCode.None;

		public static bool GetKeyUp (KeyCode key) {
			return keyUp == key;
		}
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		internal static Dictionary<string, object> prefs = new Dictionary<string, object> ();

		public static int GetInt (string key, int defaultValue = 0) {
			object value;
			return prefs.TryGetValue (key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetInt (string key, int value) {
			prefs [key] = value;
		}

		public static string GetString (string key, string defaultValue = "") {
			object value;
			return prefs.TryGetValue (key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetString (string key, string value) {
			prefs [key] = value;
		}

		public static void DeleteKey (string key) {
			prefs.Remove (key);
		}
	}

	// The engine's log: standard error.
	public static class Debug {
		public static void Log (object message) {
			Console.Error.WriteLine (message);
		}
	}

	// Set by the host.
	public static class Screen {
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class Application {
		public static string version = "1.0";
		public static int targetFrameRate = -1;
		public static string persistentDataPath = Path.Combine (Path.GetTempPath (), "unity-persistent-data");
		public static string streamingAssetsPath = Path.Combine (AppContext.BaseDirectory, "StreamingAssets");

		public static void OpenURL (string url) {
			Debug.Log ("[Browser] opens " + url);
		}
	}

	public static class Random {
		private static System.Random random = new System.Random ();

		public static int Range (int min, int max) {
			return random.Next (min, max);
		}
	}

	// Public fields only; fields marked [NonSerialized] are left out.
	public static class JsonUtility {
		/// <summary>
		/// Private fields marked [SerializeField] are left out here, unlike Unity, which writes
		/// them.
		/// </summary>
		private static JsonSerializerOptions options = Options ();

		private static JsonSerializerOptions Options () {
			DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver ();
			resolver.Modifiers.Add (info => {
				if (info.Kind != JsonTypeInfoKind.Object) {
					return;
				}
				for (int i = info.Properties.Count - 1; i >= 0; --i) {
					FieldInfo f = info.Properties [i].AttributeProvider as FieldInfo;
					if (f == null || f.IsDefined (typeof(NonSerializedAttribute))) {
						info.Properties.RemoveAt (i);
					}
				}
			});
			return new JsonSerializerOptions { IncludeFields = true, TypeInfoResolver = resolver };
		}

		public static string ToJson (object obj) {
			return JsonSerializer.Serialize (obj, obj.GetType (), options);
		}

		public static T FromJson<T> (string json) {
			return JsonSerializer.Deserialize<T> (json, options);
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SpaceAttribute : Attribute {
		public SpaceAttribute (float height) {
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	// Reads a local file; a missing one gives an empty body and an error.
	public class WWW {
		public byte[] bytes = new byte[0];
		public string error;

		/// <summary>
		/// Reads at once, unlike Unity's WWW, which loads in the background until done.
		/// </summary>
		public WWW (string url) {
			try {
				bytes = File.ReadAllBytes (url);
			} catch (IOException e) {
				error = e.Message;
			}
		}
	}

	// The Android runtime is not here: calls are printed.
	public class AndroidJavaObject {
		protected string className;

		internal AndroidJavaObject (string className) {
			this.className = className;
		}

		public T GetStatic<T> (string fieldName) where T : AndroidJavaObject {
			return (T)new AndroidJavaObject (className + "." + fieldName);
		}

		public T Call<T> (string methodName, params object[] args) {
			Debug.Log ("[Android] " + className + "." + methodName + "(" + string.Join (", ", args) + ")");
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) {
		}
	}
}
