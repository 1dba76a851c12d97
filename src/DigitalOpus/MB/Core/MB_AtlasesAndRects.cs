/*
 * A serializable holder for atlas textures and texture property names; the material-to-rect list
 * is not serialized.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DigitalOpus.MB.Core{
	[System.Serializable]
	public class MB_AtlasesAndRects
	{
		public Texture2D[] atlases;
		[System.NonSerialized]
		public List<MB_MaterialAndUVRect> mat2rect_map;
		public string[] texPropertyNames;
	}
}
