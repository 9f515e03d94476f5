using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
	/// <summary>
	/// Keeps one data object of type T in a JSON file of its own under
	/// Application.persistentDataPath, named after the type (e.g. PlayerData.json). The file holds
	/// the fields Unity would serialize (public ones and [SerializeField] private ones), plus the
	/// DateTime and Dictionary fields Unity would drop.
	/// </summary>
	public class LocalDataManager<T> : Manager<LocalDataManager<T>> where T : BasicData, new()
	{
		protected T currentData;
		protected string currentUserId;

		public T getCurrentData()
		{
			return currentData;
		}

		/// <summary>
		/// Loads the saved data; on a first run (or when the file cannot be read) creates it,
		/// fills it with the defaults and saves it.
		/// </summary>
		public override void StartManager()
		{
			base.StartManager();

			if(!isThisManagerValid)
			{
				return;
			}

			if(existLocalData())
			{
				loadLocalData();
			}

			if(currentData == null)
			{
				currentData = new T();
				fillDefaultData();
				saveLocalData(false);
			}
		}

		/// <summary>
		/// Writes currentData to its file. The flag is not used: every caller passes false or
		/// nothing, and nothing shows what true was meant to do.
		/// </summary>
		public void saveLocalData(bool flag = false)
		{
			if(currentData == null)
			{
				Debug.LogWarning("No " + typeof(T).Name + " to save yet");
				return;
			}

			string path = GetLocalDataPath();
			string temporaryPath = path + ".tmp";

			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// Written aside and then moved, so a failed write leaves the last save whole.
			File.WriteAllText(temporaryPath, JsonConvert.SerializeObject(currentData, GetJsonSettings()));
			File.Move(temporaryPath, path, true);

			if(_mustShowDebugInfo)
			{
				Debug.Log("Saved " + typeof(T).Name + " to [" + path + "]");
			}
		}

		protected bool existLocalData()
		{
			return File.Exists(GetLocalDataPath());
		}

		/// <summary>
		/// Subclasses put the defaults of a first run into currentData, already created.
		/// </summary>
		protected virtual void fillDefaultData()
		{
		}

		/// <summary>
		/// Only selects the user: the data (which holds the users) stays as it is.
		/// </summary>
		public virtual void changeCurrentuser(string newUserId)
		{
			currentUserId = newUserId;
		}

		private void loadLocalData()
		{
			string path = GetLocalDataPath();

			try
			{
				currentData = JsonConvert.DeserializeObject<T>(File.ReadAllText(path), GetJsonSettings());
			}
			catch(Exception exception)
			{
				Debug.LogError("Could not read [" + path + "], starting from defaults: " + exception.Message);
				currentData = null;
			}
		}

		private string GetLocalDataPath()
		{
			return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json");
		}

		private static JsonSerializerSettings GetJsonSettings()
		{
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.ContractResolver = SerializedFieldsContractResolver.Instance;
			// Lists made by a constructor are replaced, not appended to.
			settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
			// Objects held twice (a Wave's missions, in its list and its map) load back shared.
			settings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
			settings.DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind;
			settings.Formatting = Formatting.Indented;
			return settings;
		}
	}
}
