// Stand-in for Unity's serialization attributes SerializeField and HideInInspector (markers read by Instantiate and scene building).
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}
}
