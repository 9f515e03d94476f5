/*
 * Builds a random piece set for a difficulty level. Each row of dificulties says how many pieces
 * to draw from each block-size category; returnRandomPieceOfNumberOfBlocks maps a position to a
 * category. The code tallies drawn ids and joins them as count_id pairs separated by commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class PiecesRandom : MonoBehaviour
{
	public string pieces1Block = "1A1";
	public List<string> pieces2Blocks = new List<string> { "2A1" };
	public List<string> pieces3Blocks = new List<string> { "3A1", "3B1" };
	public List<string> pieces4Blocks = new List<string> { "4A1", "4B1", "4C1", "4D1", "4E1", "4F1", "4G1" };
	public List<string> pieces5Blocks = new List<string> { "5A1", "5B1", "5C1", "5D1", "5E1", "5F1", "5G1" };
	public List<string> pieces6Blocks = new List<string> { "6A1" };
	public List<string> pieces9Blocks = new List<string> { "9A1" };
	/// <summary>
	/// The row index is the difficulty. Position i is the category: 0 for 1 block, up to 5 for 6
	/// blocks and 6 for 9 blocks. The value is how many pieces to draw. No row has seven entries,
	/// so pieces9Blocks is not reached by these rows.
	/// </summary>
	public List<List<int>> dificulties = new List<List<int>>
	{
		new List<int> {0,3},
		new List<int> {0,3,3},
		new List<int> {0,3,3,3},
		new List<int> {0,3,3,6},
		new List<int> {3,3,6,6,0,1},
		new List<int> {6,3,6,12,0,3}
	};

	public string returnRandomPieces(int dif)
	{
		Dictionary<string, int> piecesID = new Dictionary<string, int>();
		string retVal = string.Empty;
		string id = null;
		// Difficulties beyond the last row use the last row.
		if(dif >= dificulties.Count)
		{
			dif = dificulties.Count - 1;
		}
		for(int i = 0; i < dificulties[dif].Count; i++)
		{
			for(int j = 0; j < dificulties[dif][i]; j++)
			{
				id = returnRandomPieceOfNumberOfBlocks(i);
				if(piecesID.ContainsKey(id))
				{
					piecesID[id]++;
				}
				else
				{
					piecesID.Add(id, 1);
				}
			}
		}
		// Example: difficulty 0 uses row {0,3}, so three draws come from pieces2Blocks, all "2A1",
		// and the result is "3_2A1".
		foreach(KeyValuePair<string,int> pieceKey in piecesID)
		{
			retVal+=pieceKey.Value+"_"+pieceKey.Key+",";
		}
		// Drops the trailing comma left by the loop.
		retVal=retVal.Remove(retVal.Length - 1);
		return retVal;
	}

	protected string returnRandomPieceOfNumberOfBlocks(int index)
	{
		switch(index)
		{
			case 0:
				return pieces1Block;
			case 1:
				// The int overload of Random.Range excludes its maximum, so every index is in
				// range.
				return pieces2Blocks[UnityEngine.Random.Range(0,pieces2Blocks.Count)];
			case 2:
				return pieces3Blocks[UnityEngine.Random.Range(0,pieces3Blocks.Count)];
			case 3:
				return pieces4Blocks[UnityEngine.Random.Range(0,pieces4Blocks.Count)];
			case 4:
				return pieces5Blocks[UnityEngine.Random.Range(0,pieces5Blocks.Count)];
			case 5:
				return pieces6Blocks[UnityEngine.Random.Range(0,pieces6Blocks.Count)];
			case 6:
				return pieces9Blocks[UnityEngine.Random.Range(0,pieces9Blocks.Count)];
		}
		return null;
	}

}
