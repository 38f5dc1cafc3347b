// Stand-in for Unity's engine (UnityEngine): Camera (orthographic, viewport/screen/world conversions), Renderer, SpriteRenderer, Sprite, Animator, 3D Collider/BoxCollider/Collision (not simulated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private static Camera s_main;

		private bool m_orthographic = true;
		private float m_orthographicSize = 5f;
		private float m_nearClipPlane = 0.3f;
		private float m_farClipPlane = 1000f;
		private Rect m_rect = new Rect(0f, 0f, 1f, 1f);

		// The enabled camera of the running scene tagged or named "MainCamera"
		public static Camera main
		{
			get
			{
				if (s_main != null && IsMain(s_main))
					return s_main;
				s_main = null;
				List<Camera> cameras = Scene.ActiveComponents<Camera>();
				foreach (Camera camera in cameras)
				{
					if (IsMain(camera))
					{
						s_main = camera;
						break;
					}
				}
				return s_main;
			}
		}

		/// <summary>
		/// A camera counts as main if its tag or its name is "MainCamera", whereas Unity looks only
		/// at the tag.
		/// </summary>
		private static bool IsMain(Camera camera)
		{
			GameObject go = camera.gameObject;
			return camera.enabled && Scene.IsRunning(go) && (go.tag == "MainCamera" || go.name == "MainCamera");
		}

		public bool orthographic
		{
			set { m_orthographic = value; }
		}

		public float orthographicSize
		{
			set { m_orthographicSize = value; }
		}

		public Rect rect
		{
			get { return m_rect; }
		}

		private float pixelWidth
		{
			get { return Screen.width * m_rect.width; }
		}

		private float pixelHeight
		{
			get { return Screen.height * m_rect.height; }
		}

		public float aspect
		{
			get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; }
		}

		/// <summary>
		/// The mapping is always orthographic: the orthographic flag is stored but never read,
		/// while Unity projects with perspective when it is false.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = m_orthographicSize;
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			float halfHeight = m_orthographicSize;
			float halfWidth = halfHeight * aspect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 viewport = new Vector3(
				(position.x - Screen.width * m_rect.x) / pixelWidth,
				(position.y - Screen.height * m_rect.y) / pixelHeight,
				position.z);
			return ViewportToWorldPoint(viewport);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(
				Screen.width * m_rect.x + viewport.x * pixelWidth,
				Screen.height * m_rect.y + viewport.y * pixelHeight,
				viewport.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_nearClipPlane));
			return new Ray(origin, transform.rotation * Vector3.forward);
		}

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			Camera c = (Camera)source;
			m_orthographic = c.m_orthographic;
			m_orthographicSize = c.m_orthographicSize;
			m_nearClipPlane = c.m_nearClipPlane;
			m_farClipPlane = c.m_farClipPlane;
			m_rect = c.m_rect;
		}
	}

	public class Renderer : Component
	{
		private bool m_enabled = true;
		private string m_sortingLayerName = "Default";
		private int m_sortingOrder;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public string sortingLayerName
		{
			set { m_sortingLayerName = value; }
		}

		// World-space axis-aligned bounds
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			Renderer r = (Renderer)source;
			m_enabled = r.m_enabled;
			m_sortingLayerName = r.m_sortingLayerName;
			m_sortingOrder = r.m_sortingOrder;
		}
	}

	public class SpriteRenderer : Renderer
	{
		private Sprite m_sprite;
		private Color m_color = Color.white;

		public Sprite sprite
		{
			get { return m_sprite; }
			set { m_sprite = value; }
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 center = transform.position;
				if (m_sprite == null)
					return new Bounds(center, Vector3.zero);
				Vector3 size = m_sprite.bounds.size;
				Vector3 scale = transform.lossyScale;
				Vector3 e = new Vector3(Math.Abs(size.x * scale.x) * 0.5f, Math.Abs(size.y * scale.y) * 0.5f, Math.Abs(size.z * scale.z) * 0.5f);
				Quaternion q = transform.rotation;
				Vector3 ax = q * new Vector3(e.x, 0f, 0f);
				Vector3 ay = q * new Vector3(0f, e.y, 0f);
				Vector3 az = q * new Vector3(0f, 0f, e.z);
				Vector3 extents = new Vector3(
					Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
					Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
					Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(center, extents * 2f);
			}
		}

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			SpriteRenderer r = (SpriteRenderer)source;
			m_sprite = r.m_sprite;
			m_color = r.m_color;
		}
	}

	public sealed class Sprite : Object
	{
		private Rect m_rect;
		private float m_pixelsPerUnit;

		private Sprite()
		{
		}

		/// <summary>
		/// The texture and pivot are ignored, so bounds are always centred on the origin, whereas
		/// in Unity the pivot shifts the sprite's bounds.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite sprite = new Sprite();
			sprite.m_rect = rect;
			sprite.m_pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
			sprite.name = string.Empty;
			return sprite;
		}

		// Local bounds in world units, centred
		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(m_rect.width / m_pixelsPerUnit, m_rect.height / m_pixelsPerUnit, 0f)); }
		}
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

		/// <summary>
		/// Any name is stored, and GetBool gives false for an unknown one; Unity only sets
		/// parameters defined in the animator controller.
		/// </summary>
		public void SetBool(string name, bool value)
		{
			m_bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return m_bools.TryGetValue(name, out value) && value;
		}

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			foreach (KeyValuePair<string, bool> kv in ((Animator)source).m_bools)
				m_bools[kv.Key] = kv.Value;
		}
	}

	// 3D colliders: kept as state only, not simulated
	public class Collider : Component
	{
		private bool m_enabled = true;
		private bool m_isTrigger;

		public bool enabled
		{
			set { m_enabled = value; }
		}

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			Collider c = (Collider)source;
			m_enabled = c.m_enabled;
			m_isTrigger = c.m_isTrigger;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_center;
		private Vector3 m_size = Vector3.one;

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			BoxCollider c = (BoxCollider)source;
			m_center = c.m_center;
			m_size = c.m_size;
		}
	}

	public class Collision
	{
	}
}
