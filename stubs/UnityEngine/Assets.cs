// Stand-in for Unity's asset types: TextAsset, Texture, Texture2D, Sprite, Font, AudioClip (UnityEngine)
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] _bytes = new byte[0];

		public TextAsset()
		{
		}

		public TextAsset(string text)
		{
			_bytes = Encoding.UTF8.GetBytes(text ?? "");
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(_bytes); }
		}

		public byte[] bytes
		{
			get { return _bytes; }
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class Texture : Object
	{
		internal int _width;
		internal int _height;

		public virtual int width
		{
			get { return _width; }
			set { _width = value; }
		}

		public virtual int height
		{
			get { return _height; }
			set { _height = value; }
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			_width = width;
			_height = height;
		}

		// reads the size from a PNG header; the pixels are not kept
		public bool LoadImage(byte[] data)
		{
			// Only data with a PNG signature is accepted here; Unity's LoadImage also decodes JPG.
			if (data == null || data.Length < 24 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
			{
				return false;
			}
			_width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			_height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		Texture2D _texture;
		Rect _rect;
		Vector2 _pivot;

		Sprite()
		{
		}

		public Texture2D texture
		{
			get { return _texture; }
		}

		public Rect rect
		{
			get { return _rect; }
		}

		public Vector2 pivot
		{
			get { return new Vector2(_pivot.x * _rect.width, _pivot.y * _rect.height); }
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite._texture = texture;
			sprite._rect = rect;
			sprite._pivot = pivot;
			return sprite;
		}
	}

	public class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}
	}

	public class AudioClip : Object
	{
		int _samples;
		int _channels;
		int _frequency;

		AudioClip()
		{
		}

		public float length
		{
			get { return _frequency > 0 ? (float)_samples / _frequency : 0f; }
		}

		public int samples
		{
			get { return _samples; }
		}

		public int channels
		{
			get { return _channels; }
		}

		public int frequency
		{
			get { return _frequency; }
		}

		/// <summary>
		/// The stream argument is ignored in this stub.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip._samples = lengthSamples;
			clip._channels = channels;
			clip._frequency = frequency;
			return clip;
		}
	}
}
