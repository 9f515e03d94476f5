/*
 * Tracks a player's mission progress in waves. A Wave draws a random subset of the mission
 * manager's missions and keeps one of them active at a time. MissionsData holds the current wave
 * and forwards most queries to it. A wave runs in this order: SetNewWave builds it, AdvanceMission
 * records progress on the active mission, CollectCurrentMissionReward marks that mission rewarded,
 * and SetNextMissionInWave picks another one. Once every mission is rewarded,
 * CollectCurrentWaveReward sets needNewWave so the next SetNewWave replaces the wave.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;

[Serializable]
public class Wave {
	public bool isWaveComplete;
	public bool isAlreadyRewarded;
    [SerializeField]private List<Mission> relatedMissions;
    [SerializeField]private Dictionary<string,Mission> missionsMap;
	/// <summary>
	/// -1 means no active mission, so every getter that uses it returns an empty string, 0, false
	/// or null.
	/// </summary>
	[SerializeField]private int currentMissionIndex = -1;


	public Wave(){
		isWaveComplete=false;
		isAlreadyRewarded = false;
		relatedMissions = new List<Mission> ();
		missionsMap = new Dictionary<string, Mission> ();
	}

	/// <summary>
	/// Draws up to missionsInWave missions at random, without repeats, and resets each one to
	/// waveNumber. If the pool runs out first, the wave simply holds fewer missions. A repeated
	/// missionId makes missionsMap.Add throw.
	/// </summary>
	public Wave(uint waveNumber,Mission[] allMisions,uint missionsInWave){
		isWaveComplete=false;
		isAlreadyRewarded = false;
		List<Mission> relatedMissionsPool = new List<Mission> (allMisions);
		relatedMissions = new List<Mission> ();
		missionsMap = new Dictionary<string, Mission> ();
		for (uint i = 0; i < missionsInWave; i++) {
			if (relatedMissionsPool.Count > 0) {
				int missionIndex = UnityEngine.Random.Range (0, relatedMissionsPool.Count);
				Mission mission= relatedMissionsPool [missionIndex];
				mission.Reset (waveNumber);
				relatedMissions.Add (mission);
				missionsMap.Add (mission.missionId, mission);


				// Removing the drawn entry keeps it from being picked twice. For example, with 5
				// missions and missionsInWave 3, the draws come from 5, then 4, then 3 candidates.
				relatedMissionsPool.RemoveAt (missionIndex);
			} else {
				break;
			}
		}
		// Activates a random mission at once, so a freshly built wave always has a current mission
		// unless it is empty.
		SetNextMission ();
	}

	public string GetCurrentMissionId(){
		if (currentMissionIndex >= 0) {
			return relatedMissions[currentMissionIndex].missionId;
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// Deactivates the current mission, then picks a random index among the missions not yet
	/// completed. The old index can be picked again if that mission is still incomplete. For
	/// example, if mission 1 of {0,1,2} is completed, the pick is 0 or 2. If none are left, it
	/// returns false and the index stays on the now-inactive mission.
	/// </summary>
	public bool SetNextMission(){
		if (currentMissionIndex >= 0 && relatedMissions.Count>0) {
			relatedMissions [currentMissionIndex].isActive = false;
		}
		List<int> notCompletedMissions = new List<int> ();
		for (int i = 0; i < relatedMissions.Count; i++) {
			if (!relatedMissions [i].isCompleted) {
				notCompletedMissions.Add (i);
			}
		}
		if (notCompletedMissions.Count > 0) {
			

			currentMissionIndex = notCompletedMissions [UnityEngine.Random.Range (0, notCompletedMissions.Count)];

			relatedMissions [currentMissionIndex].isActive = true;
			return true;
		}
		return false;


	}


	public bool AdvanceCurrentMission(uint progressDone){
		if (currentMissionIndex >= 0) {
			return relatedMissions [currentMissionIndex].Advance (progressDone);
		} else {
			return false;
		}
	}

	public bool IsWaveComplete(){
		return isWaveComplete;
	}

	public bool IsWaveCompleteAndUnrewarded(){
		return isWaveComplete && !isAlreadyRewarded;
	}


	public bool IsCurrentMissionRewarded(){
		if (currentMissionIndex >= 0) {
			return relatedMissions [currentMissionIndex].isAlreadyRewarded;
		} else {
			return false;
		}

	}

	public Mission GetCurrentMission(){
		if (currentMissionIndex >= 0) {
			return relatedMissions [currentMissionIndex];
		} else {
			return null;
		}
	}


	/// <summary>
	/// The wave counts as complete only when every mission has been rewarded, not merely completed.
	/// A wave with no missions counts as complete.
	/// </summary>
	public void UpdateWaveCompletionStatus(){
		
		isWaveComplete = true;
		for (int i = 0; i < relatedMissions.Count; i++) {
			if (!relatedMissions [i].isAlreadyRewarded) {
				isWaveComplete = false;
				break;
			}
		}

	}

	/// <summary>
	/// Returns true only when the id is found and maps to a non-null mission.
	/// </summary>
	public bool GetMission(string id, out Mission m){
		m = null;
		if (missionsMap.TryGetValue (id, out m)) {
		}
		return m != null;
	}

	public bool IsMissionInWave(string id){
		return missionsMap.ContainsKey(id);
	}

	public bool IsCurrentMission(string id){
		if (currentMissionIndex >= 0) {
			return relatedMissions [currentMissionIndex].missionId == id;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Yields 1 or 0, since only the current mission is checked.
	/// </summary>
	public uint GetRewardsPending(){
		if (currentMissionIndex >= 0) {
			return (uint)((relatedMissions [currentMissionIndex].isCompleted && !relatedMissions [currentMissionIndex].isAlreadyRewarded) ? 1 : 0);
		} else {
			return 0;
		}

	}

	public bool IsCurrentMissionCompleteAndUnrewarded(){

		if (currentMissionIndex >= 0) {
			return relatedMissions [currentMissionIndex].isCompleted && !relatedMissions [currentMissionIndex].isAlreadyRewarded;
		} else {
			return false;
		}


	}

	public uint GetCurrentMissionReward(){
		if (currentMissionIndex >= 0) {
			return relatedMissions [currentMissionIndex].currentReward;
		} else {
			return 0;
		}
	}


	/// <summary>
	/// Rewarding a mission can finish the wave, so completion is recomputed here. The return value
	/// tells the caller whether the whole wave is now done.
	/// </summary>
	public bool SetCurrentRewardAsTaken(){
		relatedMissions [currentMissionIndex].isAlreadyRewarded = true;
		UpdateWaveCompletionStatus ();
		return isWaveComplete;
	}

	public uint GetCurrentMissionAdvance(){
		if (currentMissionIndex >= 0) {
			return relatedMissions [currentMissionIndex].currentAdvance;
		} else {
			return 0;
		}
	}

	public uint GetCurrentMissionObjective(){
		if (currentMissionIndex >= 0) {
			return relatedMissions [currentMissionIndex].currentObjective;
		} else {
			return 0;
		}

	}

	/// <summary>
	/// Counts rewarded missions. For example, 2 of 3 rewarded returns 2.
	/// </summary>
	public uint GetCurrentWaveAdvance(){
		uint counter = 0;
		for (int i = 0; i < relatedMissions.Count; i++) {
			if (relatedMissions [i].isAlreadyRewarded) {
				counter++;
			}
		}
		return counter;
	}


	/// <summary>
	/// Returns the wave to the same empty state the parameterless constructor produces.
	/// </summary>
	public void Clean(){
		relatedMissions.Clear();
		missionsMap.Clear();
		currentMissionIndex = -1;
	}
}

[Serializable]
public class MissionsData : BasicData {
	public uint currentWaveCounter;
	public Wave currentWave;
	public bool needNewWave =true;
	public MissionsData() {

	}

	/// <summary>
	/// Builds the first wave numbered 0. needNewWave must be true before the call, or SetNewWave
	/// would do nothing.
	/// </summary>
	public new void fillDefaultData() {
		MissionsManager.GetMissionManager ().SetLastWaveRewardedDateForTheFirstTime ();
		currentWaveCounter = 0;
		needNewWave = true;
		SetNewWave ();

	}


	public override void updateFrom(BasicData readOnlyRemote, bool ignoreVersion = false) 
	{
		base.updateFrom(readOnlyRemote, ignoreVersion);

	}

	/// <summary>
	/// Does nothing unless needNewWave is set. The manager clears all missions first, and the
	/// constructor then resets only the missions it draws.
	/// </summary>
	public void SetNewWave(){
		if (needNewWave) {
			CleanAllMissions ();
			if (currentWave != null) {
				currentWave.Clean ();
				currentWave = null;
			}
			currentWave = new Wave (currentWaveCounter, MissionsManager.GetMissionManager ().allMissions, MissionsManager.GetMissionManager ().missionsInWave);
			needNewWave = false;
			MissionsManager.GetMissionManager ().NewWaveSetted ();


		}
	}

	 public string GetCurrentMissionId(){
		return currentWave.GetCurrentMissionId ();
	}




	/// <summary>
	/// Once the wave is complete, it returns an empty name with the UNIVERSAL type instead of the
	/// last mission's sprite.
	/// </summary>
	public string GetCurrentMissionSpriteNameandType(out MISSION_SPRITE_TYPE spriteType){
		spriteType = MISSION_SPRITE_TYPE.UNIVERSAL;
		string spriteName = string.Empty;
		if (!currentWave.IsWaveComplete ()) {
			spriteType = currentWave.GetCurrentMission ().spriteType;
			return currentWave.GetCurrentMission ().spriteName;
		}
		return spriteName;
	}

	void CleanAllMissions(){
		MissionsManager.GetMissionManager ().CleanAllMissions ();
	}
		
	/// <summary>
	/// Returns true only when id is the active mission. Progress for any other mission is ignored.
	/// missionComplete carries the result of Mission.Advance.
	/// </summary>
	public bool AdvanceMission(string id, uint progressDone,out bool missionComplete){
		missionComplete = false;
		if(currentWave.IsCurrentMission(id)){
			missionComplete = currentWave.AdvanceCurrentMission (progressDone);
			return true;
		}

		return false;
	}

	public uint GetRewardsPending(){
		return currentWave.GetRewardsPending ();
	}

	public bool IsCurrentMissionRewardPending(){
		return currentWave.IsCurrentMissionCompleteAndUnrewarded ();
	}

	public uint GetCurrentMissionReward(){
		return currentWave.GetCurrentMissionReward ();
	}

	/// <summary>
	/// The reward is read before it is marked as taken. Currency is added only when
	/// addCurrencyToPlayer is set. The return value says whether the wave has just been completed.
	/// </summary>
	public bool CollectCurrentMissionReward(out uint reward,bool addCurrencyToPlayer=false){
		reward = currentWave.GetCurrentMissionReward ();
		if (addCurrencyToPlayer) {
			Manager<LocalDataManager<PlayerData>>.GetCastedInstance<DataManager> ().AddCurrency (reward);
		}
		return currentWave.SetCurrentRewardAsTaken ();

	}


	public bool IsWaveComplete(){
		return currentWave.IsWaveComplete ();
	}

	public bool IsWaveAlreadyRewarded(){
		return currentWave.isAlreadyRewarded;
	}


	public bool IsWaveCompleteAndUnrewarded(){
		if (currentWave != null) {
			return currentWave.IsWaveCompleteAndUnrewarded ();
		} else {
			return false;
		}

	}

	/// <summary>
	/// Runs at most once per wave. Setting needNewWave is what lets the next SetNewWave call
	/// replace this wave.
	/// </summary>
	public void CollectCurrentWaveReward(){
		if (!currentWave.isAlreadyRewarded) {
			currentWave.isAlreadyRewarded = true;
			needNewWave = true;
		}
	}

	public void SetNextMissionInWave(){
		currentWave.SetNextMission ();
	}

	public string GetCurrentMissionSpriteName(){
		return currentWave.GetCurrentMission ().spriteName;
	}

	public uint GetCurrentMissionAdvance(){
		return currentWave.GetCurrentMissionAdvance ();

	}

	public uint GetCurrentMissionObjective(){
		return currentWave.GetCurrentMissionObjective ();

	}

	public uint GetCurrentWaveAdvance(){
		return currentWave.GetCurrentWaveAdvance ();
	}
}
