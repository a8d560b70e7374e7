// Stand-in for Unity's Time, Debug, Application, PlayerPrefs, JsonUtility and Resources on a plain
// console: logs go to stdout, data to a folder (GAME_DATA_DIR, else ./userdata), resources are
// assets registered by the host or files in the Resources folder beside the binaries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogException(Exception exception) { Log("Exception: " + exception); }

		// Pausing the editor or breaking into a native debugger: nothing to do here.
		public static void Break() { }
		public static void DebugBreak() { }
	}

	public enum SystemLanguage { English = 10, French = 14 }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		// The machine's language: that of its current UI culture (on Linux from LC_ALL or LANG), English
		// for a language the enum does not hold.
		public static SystemLanguage systemLanguage { get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "fr" ? SystemLanguage.French : SystemLanguage.English; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "userdata" : path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit() { Environment.Exit(0); }
	}

	// Kept in persistentDataPath/playerprefs.txt, one "key<TAB>type<TAB>value" a line, written on each Set.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		internal static void Reload()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
				return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 3)
					values[parts[0]] = parts[1] == "i" ? (object)int.Parse(parts[2], CultureInfo.InvariantCulture) : float.Parse(parts[2], CultureInfo.InvariantCulture);
			}
		}

		static object Get(string key)
		{
			if (values == null)
				Reload();
			object value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		static void Set(string key, object value)
		{
			Get(key);
			values[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) { object v = Get(key); return v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v = Get(key); return v is float ? (float)v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void Save()
		{
			if (values == null)
				return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values)
				lines.Add(pair.Key + "\t" + (pair.Value is int ? "i" : "f") + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			File.WriteAllLines(FilePath, lines);
		}
	}

	// Serialized fields as Engine sees them for Instantiate; enums as ints, object references as instance ids.
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return Write(obj).ToJsonString(); }

		public static void FromJsonOverwrite(string json, object objectToOverwrite) { Read(JsonNode.Parse(json) as JsonObject, objectToOverwrite); }

		static JsonNode Write(object value)
		{
			if (value == null)
				return null;
			Type t = value.GetType();
			if (value is Object)
				return new JsonObject { ["instanceID"] = ((Object)value).GetInstanceID() };
			if (t.IsEnum)
				return JsonValue.Create(Convert.ToInt32(value));
			if (t.IsPrimitive || value is string)
				return JsonSerializer.SerializeToNode(value, t);
			if (value is IList)
			{
				JsonArray array = new JsonArray();
				foreach (object item in (IList)value)
					array.Add(Write(item));
				return array;
			}
			JsonObject fields = new JsonObject();
			foreach (FieldInfo f in Engine.SerializedFields(t))
				fields[f.Name] = Write(f.GetValue(value));
			return fields;
		}

		static object Read(JsonObject json, object target)
		{
			foreach (FieldInfo f in Engine.SerializedFields(target.GetType()))
			{
				JsonNode node;
				if (json != null && json.TryGetPropertyValue(f.Name, out node))
					f.SetValue(target, ReadValue(f.FieldType, node, f.GetValue(target)));
			}
			return target;
		}

		static object ReadValue(Type t, JsonNode node, object existing)
		{
			if (typeof(Object).IsAssignableFrom(t))
				return existing;
			if (node == null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return node.Deserialize(t);
			Type item = t.IsArray ? t.GetElementType() : t.IsGenericType && typeof(IList).IsAssignableFrom(t) ? t.GetGenericArguments()[0] : null;
			if (item != null)
			{
				JsonArray array = node.AsArray();
				IList list = t.IsArray ? Array.CreateInstance(item, array.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < array.Count; i++)
				{
					object value = ReadValue(item, array[i], null);
					if (t.IsArray)
						list[i] = value;
					else
						list.Add(value);
				}
				return list;
			}
			return Read(node as JsonObject, existing ?? Activator.CreateInstance(t, true));
		}
	}

	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// An asset built in code by the host, found by Load under that path.
		public static void Register(string path, Object asset) { assets[path] = asset; }

		public static Object Load(string path) { return Load<Object>(path); }

		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			if (!assets.TryGetValue(path, out asset) && (asset = LoadFile(path)) != null)
				assets[path] = asset;
			return asset as T;
		}

		// A file of the Resources folder whose name without extension is the path's last part, as a
		// TextAsset: the folder holds text only.
		static Object LoadFile(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(folder))
				return null;
			foreach (string file in Directory.GetFiles(folder))
			{
				if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path))
					continue;
				Object asset = new TextAsset(File.ReadAllText(file));
				asset.name = Path.GetFileName(path);
				return asset;
			}
			return null;
		}
	}
}
