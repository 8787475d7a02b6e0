/*
 * On wake, tints the mesh material white at the set opacity, unless opacity is full or the
 * material has no _Color property.
 */
using UnityEngine;

namespace Tiled2Unity
{
	public class TiledInitialShaderProperties : MonoBehaviour
	{
		[Range(0.0f, 1.0f)]
		public float InitialOpacity = 1.0f;

		private void Awake()
		{
			MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
			if (InitialOpacity != 1.0f && renderer.material.HasProperty("_Color"))
			{
				renderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, InitialOpacity));
			}
		}
	}
}
