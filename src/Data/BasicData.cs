/*
 * Base record with an id, a version and a dirty flag; subclasses override updateFrom to copy their
 * fields, and compareAndUpdate decides when that copy runs.
 */
namespace Data
{
	[System.Serializable]
	public class BasicData
	{
		public string id;
		public int version;
		public bool isDirty;

		public BasicData()
		{
		}

		/// <summary>
		/// Copies nothing and returns false when the versions match, unless ignoreVersion forces
		/// the copy.
		/// </summary>
		public virtual bool compareAndUpdate( BasicData remote, bool ignoreVersion = false )
		{
			if( remote.version != version || ignoreVersion )
			{
				updateFrom( remote, ignoreVersion );
				version = remote.version;
				return true;
			}

			return false;
		}

		public virtual void updateFrom( BasicData readOnlyRemote, bool ignoreVersion = false )
		{
			if( ignoreVersion )
			{
				version = readOnlyRemote.version;
			}
		}
	}
}
