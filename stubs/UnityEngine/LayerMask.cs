// Stand-in for Unity: LayerMask, a bit mask of layers, with a fixed table of layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast";
			names[4] = "Water"; names[5] = "UI"; names[8] = "Terrain"; names[9] = "Player"; names[10] = "Creature";
		}

		int mask;

		public int value { get => mask; set => mask = value; }

		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int v) => new LayerMask { mask = v };

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < names.Length; i++)
				if (names[i] != null && names[i] == layerName) return i;
			return -1;
		}

		public static string LayerToName(int layer) => layer >= 0 && layer < names.Length && names[layer] != null ? names[layer] : "";

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			if (layerNames == null) return 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0) m |= 1 << l;
			}
			return m;
		}
	}
}
