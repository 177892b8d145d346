// Stand-in for the Unity engine: time, input, screen, application, logging, randomness and
// PlayerPrefs. The host sets the input and the screen size, and names the prefs file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public class HideInInspector : Attribute {
	}

	public static class Time {
		public static float deltaTime => 1f / Application.targetFrameRate;
	}

	public static class Application {
		public static int targetFrameRate = 30;

		public static void Quit(){
			Host.quit = true;
		}

		public static void OpenURL(string url){
			Debug.Log("OpenURL: " + url);
		}
	}

	public static class Debug {
		public static void Log(object message){
			Console.WriteLine(message);
		}

		// Editor drawing: nothing here.
		public static void DrawLine(Vector3 start, Vector3 end){
		}
	}

	public static class Gizmos {
		public static void DrawRay(Vector3 from, Vector3 direction){
		}
	}

	public static class Random {
		internal static System.Random source = new System.Random(0);

		public static int Range(int min, int max) => source.Next(min, max);
		public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
	}

	public enum KeyCode {
		Escape
	}

	public struct Touch {
		public int fingerId;
		public Vector2 position;
	}

	/// <summary>
	/// The host sets the fingers that are down, mouse button 0 and its position, and the keys that
	/// go down during the next frame.
	/// </summary>
	public static class Input {
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool mouseButton;
		public static Vector3 mousePosition;

		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetMouseButton(int button) => button == 0 && mouseButton;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	}

	public static class Screen {
		public static int width = 1080;
		public static int height = 1920;
	}

	/// <summary>
	/// Kept in memory and, once the host opens a file, loaded from it and written to it on each set.
	/// </summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		public static void Open(string path){
			file = path;
			values.Clear();
			if (path != null && File.Exists(path)){
				foreach (string[] line in File.ReadAllLines(path).Select(l => l.Split('\t'))){
					values[line[0]] = line[1] == "int" ? int.Parse(line[2]) : (object)line[2];
				}
			}
		}

		public static bool HasKey(string key) => values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object value) && value is int found ? found : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object value) && value is string found ? found : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);

		static void Set(string key, object value){
			values[key] = value;
			if (file != null){
				File.WriteAllLines(file, values.Select(pair => pair.Key + "\t" + (pair.Value is int ? "int" : "string") + "\t" + pair.Value));
			}
		}
	}
}
