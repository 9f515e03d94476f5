/*
 * One score record of a game: points, initials and a registry id.
 */
using UnityEngine;
using Data;

[System.Serializable]
public class GameEntry : BasicData
{
	public int points;
	public string initials;

	public string registryID;
}
