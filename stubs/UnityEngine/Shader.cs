// Stand-in for Unity's Shader: a named handle; Find gives the same object for the same name.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object
	{
		static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

		public bool isSupported { get { return true; } }
		public int renderQueue { get { return 3000; } }

		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			Shader shader;
			if (!sShaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				sShaders[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}
}
