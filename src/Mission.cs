/*
 * Tracks one mission whose objective and reward grow linearly per wave, with progress added only
 * while active and not completed; completion stays set until Clean, which leaves progress to
 * Reset.
 */
using System.Xml.Serialization;

[System.Serializable]
public class Mission  
{

	public string missionId = string.Empty;
	public uint objectiveToAddPerWave = 5;
	public uint currentObjective = 1;
	public uint baseObjective;
	public uint currentAdvance;
	public uint baseReward = 5;
	public uint rewardToAddPerWave = 5;
	public uint currentReward;
	public MISSION_SPRITE_TYPE spriteType;
	public string spriteName;
	public string descriptionId;
	public bool isActive;
	public bool isCompleted;
	public bool isAlreadyRewarded;
	
	public void Reset( uint waveNumber)
	{
		// Example: base 10, 5 per wave, wave 3 gives objective 25; default rewards give 5 + 5 * 3
		// = 20.
		currentObjective = baseObjective + (objectiveToAddPerWave * waveNumber);
		currentAdvance = 0;
		currentReward = baseReward + rewardToAddPerWave * waveNumber;
	}
	
	public bool  Advance( uint progressDone)
	{
		if( isActive && !isCompleted)
		{
			currentAdvance += progressDone;
			
			 // Progress caps at the objective; true is returned only by the call that completes
			 // it.
			 if( currentAdvance > currentObjective)
			 {
				currentAdvance = currentObjective;
			 }
			 
			 if( currentAdvance == currentObjective)
			 {
				isCompleted = true;
			 }
			 
			 return isCompleted;
		}	
		
		return false;
	}
	
	public void  Clean()
	{
		isActive = false;
		isCompleted = false;
		isAlreadyRewarded = false;
	}
	
}
