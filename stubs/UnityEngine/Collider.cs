// Stand-in for Unity's Collider and BoxCollider: shape values and world bounds; no physics runs.
namespace UnityEngine
{
	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); }
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }

		// The box's eight corners taken to world space, enclosed in an axis-aligned box.
		public override Bounds bounds
		{
			get
			{
				if (transform == null) return new Bounds(center, size);
				Vector3 e = size * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
					b.Encapsulate(transform.TransformPoint(center + corner));
				}
				return b;
			}
		}
	}
}
