// Stand-in for Unity's scene loading (UnityEngine.SceneManagement), not Unity itself: it records the
// build index of each load; the host builds the scene it names.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The build indices loaded in this run, in order.</summary>
		public static readonly List<int> loaded = new List<int>();

		public static void LoadScene(int sceneBuildIndex) { loaded.Add(sceneBuildIndex); }

		/// <summary>The load's progress rises over the following frames; then it is done and recorded.</summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			var op = new AsyncOperation { buildIndex = sceneBuildIndex };
			Engine.loads.Add(op);
			return op;
		}
	}
}
