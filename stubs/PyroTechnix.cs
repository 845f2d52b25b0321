// Stand-in for the explosion package, not the package: the type that IExplosionModule names.
using UnityEngine;

namespace PyroTechnix
{
	public class ExplosionSystem : MonoBehaviour { }
}
