// Stand-in for Unity's standard image effects, not the package: the components that qualitysetting
// fetches from the main camera. They draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour { }

	public class Antialiasing : MonoBehaviour { }
}
