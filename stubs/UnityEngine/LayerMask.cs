// Stand-in for Unity's LayerMask: a bit mask of layers, with Unity's built-in layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Only built-in names are known; project-defined layers read as unnamed.
		/// </summary>
		static readonly string[] sNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < sNames.Length ? sNames[layer] : "";
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			for (int i = 0; i < sNames.Length; i++)
				if (sNames[i] == layerName) return i;
			return -1;
		}
	}
}
