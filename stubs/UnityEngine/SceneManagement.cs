// Stand-in for Unity's SceneManager: scenes are built in code by builders the host registers
// (RegisterScene, stand-in only); LoadScene takes effect at the end of the frame, destroying every
// object that is not DontDestroyOnLoad before the builder runs.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static string activeScene = "";
		static string pendingScene;

		// Stand-in only.
		public static void RegisterScene(string name, Action build) { builders[name] = build; }

		public static void LoadScene(string sceneName)
		{
			if (!builders.ContainsKey(sceneName)) { throw new ArgumentException("Scene '" + sceneName + "' is not registered"); }
			pendingScene = sceneName;
		}

		public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

		internal static void Reset() { pendingScene = null; }

		internal static void Tick()
		{
			if (pendingScene == null) { return; }
			string scene = pendingScene;
			pendingScene = null;
			Engine.DestroyAllExceptDontDestroyOnLoad();
			activeScene = scene;
			builders[scene]();
		}
	}
}

// Named by a using directive only (src/QuestionPanel.cs); no Playables type is used.
namespace UnityEngine.Playables
{
	public class PlayableDirector : Behaviour { }
}
