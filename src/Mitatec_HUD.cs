/*
 * Refreshes the difficulty and remaining-pieces labels each frame from the linked Match3Manager,
 * but only when its currentPool is non-empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mitatec_HUD : MonoBehaviour {
	public Text difficulty, pieces;
	public Match3Manager gameManager;
	
	// Update is called once per frame
	void Update () {
		if (gameManager.currentPool!= string.Empty)
		{
			difficulty.text = "dif: " + gameManager.difficulty;
			pieces.text = "pieces: " + gameManager.piecesRemaining();
		}

	}
}
