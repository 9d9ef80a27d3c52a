// Stand-in for Unity's Camera, Physics.Raycast, colliders and LayerMask: perspective/orthographic maths and rays against collider bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { SolidColor }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Fixed at 60 with no setter in this stub, unlike Unity's fieldOfView, which can be
		/// assigned.
		/// </summary>
		public float fieldOfView { get; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; }
		public Color backgroundColor { get; set; }
		public RenderTexture targetTexture { get; set; }
		public float[] layerCullDistances { get; set; }
		public float aspect { get { return pixelRect.width / pixelRect.height; } }
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which renders the camera's view when this is
		/// called.
		/// </summary>
		public void Render() { }

		// The first enabled camera tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			// Unity gives null when no enabled camera is tagged MainCamera; this stub falls back
			// to the first enabled camera instead.
			get
			{
				Camera[] all = allCameras;
				foreach (Camera c in all)
					if (c.gameObject.tag == "MainCamera")
						return c;
				return all.Length > 0 ? all[0] : null;
			}
		}
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				foreach (GameObject go in Engine.SceneObjects())
					if (go.activeInHierarchy)
						foreach (Component c in go.m_comps)
							if (c is Camera cam && cam.m_enabled && !cam.m_dead)
								l.Add(cam);
				return l.ToArray();
			}
		}

		// Half the view's height and width at that distance in front of the camera.
		void Half(float z, out float hx, out float hy)
		{
			hy = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			hx = hy * aspect;
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Half(l.z, out float hx, out float hy);
			return new Vector3(0.5f + 0.5f * l.x / hx, 0.5f + 0.5f * l.y / hy, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Half(position.z, out float hx, out float hy);
			Vector3 l = new Vector3((position.x - 0.5f) * 2f * hx, (position.y - 0.5f) * 2f * hy, position.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Vector3 ViewportToScreenPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	public struct RaycastHit
	{
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, distance, layerMask, out hitInfo);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(new Ray(origin, direction), distance, layerMask, out _);
		}
		// The nearest enabled collider of an active object in the layer mask that the ray meets within the distance.
		static bool Cast(Ray ray, float distance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				foreach (Component c in go.m_comps)
					if (c is Collider col && col.enabled && !col.m_dead && col.Hit(ray, out float d) && d <= best)
					{
						best = d;
						hit = new RaycastHit { collider = col, distance = d };
					}
			}
			return hit.collider != null;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		// World bounds: those of the object's renderer, else a unit cube scaled by the transform.
		public virtual Bounds bounds
		{
			get
			{
				Renderer r = GetComponent<Renderer>();
				return r != null ? r.bounds : Box(new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f));
			}
		}
		// The world bounds of a local box.
		internal Bounds Box(Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(transform.TransformPoint(center), new Vector3(0f, 0f, 0f));
			for (int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + new Vector3(((i & 1) - 0.5f) * size.x, (((i >> 1) & 1) - 0.5f) * size.y, (((i >> 2) & 1) - 0.5f) * size.z)));
			return b;
		}
		/// <summary>
		/// The ray is tested only against the axis-aligned world bounds (the renderer's, the box's,
		/// or a transform-scaled unit cube), whereas Unity's Physics.Raycast tests each collider's
		/// own shape, so a rotated or non-box collider can be hit here where Unity would miss it.
		/// </summary>
		internal bool Hit(Ray ray, out float distance) { return bounds.IntersectRay(ray, out distance); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
		public override Bounds bounds { get { return Box(new Vector3(0f, 0f, 0f), size); } }
	}

	public struct LayerMask
	{
		// The project's layers: Unity's built-in ones and the game's (CastleLocation and Character as eLayerMask says).
		static readonly string[] names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"GUI", "GUIItemSelection", "GUIPopup", "BuyItems", "Diary", "Shop", "LevelUp", "MyClub",
			"Options", "CameraCull", "CastleLocation", "CharacterLight", "Character"
		};

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
	}
}
