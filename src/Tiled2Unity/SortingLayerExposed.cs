/*
 * Empty MonoBehaviour that declares no fields or methods of its own.
 */
using UnityEngine;

namespace Tiled2Unity
{
	public class SortingLayerExposed : MonoBehaviour
	{
	}
}
