/*
 * Loads a list of codes from a text resource and splits it into two pools by each line's position
 * in the file. It also checks codes against those pools and records redeemed ones. The manager
 * upper-cases each incoming code before passing it to GUIDData. The stored lines are trimmed but
 * not upper-cased, so only codes written in upper case in the file can match. Each redemption
 * marks the code as used, saves local data and sends an analytics event.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GUIDData : Data.BasicData
{

	/// <summary>
	/// Both pools come from fillDefaultData; usedGuids holds codes redeemed from either pool.
	/// </summary>
	public List<string> guidsForLivesAmount; 
	public List<string> guidsForInfiniteLives; 
	public List<string> usedGuids; 


	public GUIDData() :base()
	{
		guidsForLivesAmount = new List<string>();
		guidsForInfiniteLives = new List<string>();
		usedGuids = new List<string>();
	}
	
	/// <summary>
	/// A code is valid only if it is in this pool and not yet used; usedGuids is shared, so
	/// redeeming a code blocks it for both pools.
	/// </summary>
	public bool isValidGUIDForInfiniteLives( string guid )
	{
		return guidsForInfiniteLives.Contains( guid ) && !usedGuids.Contains(guid);
	}
	
	public bool isValidGUIDForLivesAmount( string guid )
	{
		return guidsForLivesAmount.Contains( guid ) && !usedGuids.Contains(guid);
	}

	/// <summary>
	/// No duplicate check: marking the same code twice appends it twice.
	/// </summary>
	public void markGUIDAsUsed( string guid )
	{
		usedGuids.Add(guid);
	}

}

public class GUIDDataManager : Data.LocalDataManager<GUIDData>
{


	public string GUIDFileName = "guids.txt";
	public GUIDDataManager()
	{
	}

	public override void StartManager ()
	{
		base.StartManager ();
	}

	protected override void fillDefaultData ()
	{
		TextAsset fileAsset = Resources.Load<TextAsset>( "GUID/"+GUIDFileName );
		string text = fileAsset.text;

		string[] parts = text.Split( new[]{'\n'} );

		int endIndex;

		// Splitting a file that ends with a newline leaves an empty last entry; excluding it from
		// endIndex keeps it from shifting the halfway split below.
		if( string.IsNullOrEmpty( parts[parts.Length - 1] ) )
		{
			endIndex = parts.Length - 1;
		}
		else
		{
			endIndex = parts.Length;
		}


		for( int i = 0 ; i < endIndex ; i++ )
		{
			if( string.IsNullOrEmpty( parts[i] ) )
			{
				continue;
			}

			if( i < endIndex * 0.5f )
			{
				currentData.guidsForLivesAmount.Add(parts[i].Trim());
			}
			else
			{
				currentData.guidsForInfiniteLives.Add(parts[i].Trim());
			}
		}

		currentData.usedGuids.Clear();

	}

	/// <summary>
	/// Upper-cases the input so callers may pass any letter case.
	/// </summary>
	public bool isValidGUIDForInfiniteLives( string guid )
	{
		return currentData.isValidGUIDForInfiniteLives( guid.ToUpperInvariant() );
	}

	public bool isValidGUIDForLivesAmount( string guid )
	{
		return currentData.isValidGUIDForLivesAmount( guid.ToUpperInvariant() );
	}
	
	/// <summary>
	/// Marks the code used, saves, then logs a redeem event carrying the product, the upper-cased
	/// code and the current session number.
	/// </summary>
	public void markGUIDAsUsedForInfiniteLives( string guid )
	{
		currentData.markGUIDAsUsed(guid.ToUpperInvariant());
		saveLocalData(false);
		Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("GM_Redeem", new KeyValuePair<string, string>("product", "infinite_lives"), new KeyValuePair<string, string>("guid", guid.ToUpperInvariant()), new System.Collections.Generic.KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString()) );
	}
	
	public void markGUIDAsUsedForLivesAmount( string guid )
	{
		currentData.markGUIDAsUsed(guid.ToUpperInvariant());
		saveLocalData(false);
		Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("GM_Redeem", new KeyValuePair<string, string>("product", "lives_amount"), new KeyValuePair<string, string>("guid", guid.ToUpperInvariant()), new System.Collections.Generic.KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString()) );
	}

}
