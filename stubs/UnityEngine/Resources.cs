// Stand-in for Unity's Resources: assets read from the Resources folder beside the program, by path without extension (UnityEngine)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			if (file == null)
			{
				return null;
			}
			string key = file + "|" + systemTypeInstance.FullName;
			Object asset;
			if (_loaded.TryGetValue(key, out asset) && !asset._destroyed)
			{
				return asset;
			}
			asset = Read(file, systemTypeInstance);
			if (asset != null)
			{
				asset.name = Path.GetFileNameWithoutExtension(file);
				_loaded[key] = asset;
			}
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> pair in _loaded)
			{
				if ((object)pair.Value == assetToUnload)
				{
					keys.Add(pair.Key);
				}
			}
			for (int i = 0; i < keys.Count; i++)
			{
				_loaded.Remove(keys[i]);
			}
		}

		internal static void ClearCache()
		{
			_loaded.Clear();
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			for (int i = 0; i < files.Length; i++)
			{
				if (Path.GetFileNameWithoutExtension(files[i]) == name && Path.GetExtension(files[i]) != ".meta")
				{
					return files[i];
				}
			}
			return null;
		}

		static Object Read(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (type == typeof(Object))
			{
				type = ext == ".png" || ext == ".jpg" ? typeof(Texture2D) : ext == ".wav" || ext == ".ogg" || ext == ".mp3" ? typeof(AudioClip)
					: ext == ".ttf" || ext == ".otf" ? typeof(Font) : typeof(TextAsset);
			}
			byte[] bytes = File.ReadAllBytes(file);
			if (type == typeof(TextAsset))
			{
				TextAsset text = new TextAsset();
				text._bytes = bytes;
				return text;
			}
			if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite))
			{
				Texture2D texture = new Texture2D(1, 1);
				if (!texture.LoadImage(bytes))
				{
					float[] size = Numbers(bytes);
					if (size.Length >= 2)
					{
						texture.width = (int)size[0];
						texture.height = (int)size[1];
					}
				}
				if (type == typeof(Sprite))
				{
					return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				}
				return texture;
			}
			// Only a length is modelled: a silent clip with one channel and 1000 samples per
			// second, lasting the file's first number of seconds (1 when none is found), whereas
			// Unity decodes the audio.
			if (type == typeof(AudioClip))
			{
				float[] numbers = Numbers(bytes);
				float seconds = numbers.Length > 0 ? numbers[0] : 1f;
				return AudioClip.Create(Path.GetFileNameWithoutExtension(file), (int)Math.Round(seconds * 1000f), 1, 1000, false);
			}
			// Gives an empty Font whatever the file holds, whereas Unity loads the font data from
			// it.
			if (type == typeof(Font))
			{
				return new Font();
			}
			return null;
		}

		// the numbers in a small placeholder text file ("2.5", "64 64")
		static float[] Numbers(byte[] bytes)
		{
			if (bytes.Length > 256)
			{
				return new float[0];
			}
			MatchCollection matches = Regex.Matches(System.Text.Encoding.UTF8.GetString(bytes), @"\d+(\.\d+)?");
			float[] numbers = new float[matches.Count];
			for (int i = 0; i < matches.Count; i++)
			{
				numbers[i] = float.Parse(matches[i].Value, CultureInfo.InvariantCulture);
			}
			return numbers;
		}
	}
}
