// Stand-in for the Unity engine (UnityEngine): LayerMask.NameToLayer over ProjectSettings/TagManager.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public struct LayerMask
	{
		static Dictionary<string, int> layers;

		public static int NameToLayer(string layerName)
		{
			if (layers == null)
			{
				layers = new Dictionary<string, int>();
				// Layers are read once from a text file of "index name" lines, where Unity reads
				// the project's layer settings.
				foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.txt")))
				{
					string[] parts = line.Trim().Split(' ', 2);
					if (parts.Length == 2 && int.TryParse(parts[0], out int index))
					{
						layers[parts[1].Trim()] = index;
					}
				}
			}
			return layers.TryGetValue(layerName, out int layer) ? layer : -1;
		}
	}
}
