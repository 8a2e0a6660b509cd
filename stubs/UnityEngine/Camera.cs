// Stand-in for Unity's Camera: view settings held as values; screen/viewport/world conversions computed from its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public partial class Camera : Behaviour
	{
		float mAspect = -1f;

		public bool orthographic { get; set; }
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public bool useOcclusionCulling { get; set; } = true;
		public bool hdr { get; set; }

		public Rect pixelRect
		{
			get
			{
				Rect r = rect;
				return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
			}
			set
			{
				rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
			}
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		public float aspect
		{
			get
			{
				if (mAspect > 0f) return mAspect;
				float h = pixelHeight;
				return h > 0f ? pixelWidth / h : 1f;
			}
			set { mAspect = value; }
		}
		public void ResetAspect() { mAspect = -1f; }

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public static Camera current { get { return null; } }

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy) list.Add(c);
				list.Sort((a, b) => a.depth.CompareTo(b.depth));
				return list.ToArray();
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

		/// <summary>
		/// Empty in this stub, so nothing is drawn, unlike Unity, which renders the camera's view.
		/// </summary>
		public void Render() { }

		Vector3 CamPosition { get { return transform != null ? transform.position : Vector3.zero; } }
		Quaternion CamRotation { get { return transform != null ? transform.rotation : Quaternion.identity; } }

		float HalfHeightAt(float z)
		{
			if (orthographic) return orthographicSize;
			return z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(CamPosition, CamRotation, Vector3.one).inverse; }
		}

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				float n = nearClipPlane, f = farClipPlane;
				if (orthographic)
				{
					float h = orthographicSize, w = h * aspect;
					return Matrix4x4.Ortho(-w, w, -h, h, n, f);
				}
				float t = 1f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				Matrix4x4 m = new Matrix4x4();
				m.m00 = t / aspect;
				m.m11 = t;
				m.m22 = -(f + n) / (f - n);
				m.m23 = -2f * f * n / (f - n);
				m.m32 = -1f;
				return m;
			}
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfH = HalfHeightAt(position.z);
			float halfW = halfH * aspect;
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfW, (position.y * 2f - 1f) * halfH, position.z);
			return CamPosition + CamRotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(CamRotation) * (position - CamPosition);
			float halfH = HalfHeightAt(local.z);
			if (halfH == 0f) return new Vector3(0.5f, 0.5f, local.z);
			float halfW = halfH * aspect;
			return new Vector3(local.x / halfW * 0.5f + 0.5f, local.y / halfH * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float w = r.width != 0f ? r.width : 1f;
			float h = r.height != 0f ? r.height : 1f;
			return new Vector3((position.x - r.x) / w, (position.y - r.y) / h, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? CamRotation * Vector3.forward : origin - CamPosition;
			return new Ray(origin, direction);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
