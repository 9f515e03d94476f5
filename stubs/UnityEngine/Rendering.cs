// Stand-in for Unity's Screen, Camera (orthographic screen-to-world mapping), Canvas, CanvasGroup, Renderer and SpriteRenderer; nothing is drawn.
namespace UnityEngine
{
	public sealed class Screen
	{
		static int _width = 1080;
		static int _height = 1920;

		public static int width
		{
			get { return _width; }
		}

		public static int height
		{
			get { return _height; }
		}

		public static float dpi
		{
			// Always 0, which Unity gives only when it can't read the display's density.
			get { return 0f; }
		}

		// The host sets the screen size as a player window does.
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// Applies at once and ignores fullscreen, whereas Unity applies the size when the
			// frame ends and sets fullscreen too.
			_width = width;
			_height = height;
		}

		// For EngineHost.Reset: the default portrait screen.
		internal static void ResetState()
		{
			_width = 1080;
			_height = 1920;
		}
	}

	public sealed class Camera : Behaviour
	{
		float _orthographicSize = 5f;

		public bool orthographic
		{
			// Always true, whereas Unity also models perspective cameras, which are the default
			// for a new Camera.
			get { return true; }
			set
			{
				if (!value)
				{
					Debug.LogWarning("Camera: only orthographic cameras are modelled");
				}
			}
		}

		public float orthographicSize
		{
			get { return _orthographicSize; }
			set { _orthographicSize = value; }
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		// The first enabled camera tagged "MainCamera", as Unity.
		public static Camera main
		{
			get
			{
				Camera[] cameras = FindObjectsOfType<Camera>();
				for (int i = 0; i < cameras.Length; i++)
				{
					if (cameras[i].enabled && cameras[i].CompareTag("MainCamera"))
					{
						return cameras[i];
					}
				}
				return null;
			}
		}

		// Screen x, y in pixels (0,0 bottom left), z the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = _orthographicSize;
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfWidth, (position.y / Screen.height * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = _orthographicSize;
			float halfWidth = halfHeight * aspect;
			return new Vector3((local.x / halfWidth + 1f) * 0.5f * Screen.width, (local.y / halfHeight + 1f) * 0.5f * Screen.height, local.z);
		}
	}

	public sealed class Canvas : Behaviour
	{
		int _sortingOrder;

		public int sortingOrder
		{
			get { return _sortingOrder; }
			set { _sortingOrder = value; }
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		float _alpha = 1f;

		public float alpha
		{
			get { return _alpha; }
			set { _alpha = Mathf.Clamp01(value); }
		}
	}

	public class Renderer : Component
	{
		bool _enabled = true;
		string _sortingLayerName = "Default";
		int _sortingOrder;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public bool isVisible
		{
			// In Unity this means some camera sees the renderer, whereas here only enabled and
			// active count.
			get { return _enabled && gameObject.activeInHierarchy; }
		}

		public string sortingLayerName
		{
			get { return _sortingLayerName; }
			set { _sortingLayerName = string.IsNullOrEmpty(value) ? "Default" : value; }
		}

		public int sortingOrder
		{
			get { return _sortingOrder; }
			set { _sortingOrder = Mathf.Clamp(value, -32768, 32767); }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		Sprite _sprite;
		Color _color = Color.white;
		bool _flipX;
		bool _flipY;

		public Sprite sprite
		{
			get { return _sprite; }
			set { _sprite = value; }
		}

		public Color color
		{
			get { return _color; }
			set { _color = value; }
		}

		public bool flipX
		{
			get { return _flipX; }
			set { _flipX = value; }
		}

		public bool flipY
		{
			get { return _flipY; }
			set { _flipY = value; }
		}
	}
}
