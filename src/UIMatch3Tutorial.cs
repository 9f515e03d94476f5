/*
 * Runs a two-phase tutorial. In phase 1, each RoateTutorialPiece call shows the next rotation
 * frame. After rotationTimesForPhase2 calls, a fade starts, and phase 2 appears once the fade
 * passes 0.9 progress. In phase 2, taps rotate the draggable piece and dragging makes it follow
 * the pointer. A drop inside either target rect at rotation index 1 places it and closes the
 * tutorial after timeToClose; other drops snap it back. currentElement serves both phases and is
 * reset at each phase start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3Tutorial : UITutorialController
{
    /// <summary>
    /// Compared by exact equality with a counter that only increases, so the switch to phase 2
    /// starts once.
    /// </summary>
    public int rotationTimesForPhase2;
	public float timeForAnimation;
	public float timeToClose;
	public Text instructionsPhase1;
	public Text instructionsPhase2;
	public ElementScaleAC phase1ScalableContaier;
	public GameObject phase2;
	public GameObject phase2Piece;
	public GameObject[] rotationsPhase1;
	public RectTransform[] rotationsPhase2;
	public GameObject[] piecesOnGrid;
	public Camera tutorialCamera;
    public ElementScaleAC changePhaseFade;
    public UIPopScreenTutorial tutorialPopUp;
	
	private bool isOnDrag;
	private int currentElement;
    private int rotationTimes;
    private Vector3 startPosition;

    public string gameplayScreenId = "GamePlay";

    public override void StartTutorial()
    {
        base.StartTutorial();
    }

    public override void EndTutorial()
    {
        base.EndTutorial();
    }

    /// <summary>
    /// Restores phase 1 state and counters and restarts the pulse coroutine, so it must run before
    /// either phase is used.
    /// </summary>
    public override void ResetTutorial()
    {
        phase1ScalableContaier.gameObject.SetActive(true);
        StartCoroutine("tutorialPhase1Animation");
        phase2.SetActive(false);
        phase2Piece.SetActive(true);
		switchGridPieces(false);
		instructionsPhase1.gameObject.SetActive(true);
		instructionsPhase2.gameObject.SetActive(false);
		instructionsPhase1.text = GameTextManager.GetTextByID("tutorialText1");
        currentElement = 0;
        rotationTimes = 0;
        UpdateTutorial();
    }

    IEnumerator tutorialPhase1Animation()
	{
		// The pulse repeats every timeForAnimation seconds until changeToPhase2 deactivates the
		// container.
		while (phase1ScalableContaier.gameObject.activeSelf)
		{
			yield return new WaitForSeconds(timeForAnimation);
			phase1ScalableContaier.SwitchAnimation(true);
		}
	}

	void UpdateTutorial()
	{
        for (int i = 0; i < rotationsPhase1.Length; i++)
        {
            // Exactly one rotation frame is visible: the one at currentElement.
            rotationsPhase1[i].SetActive((i == currentElement));
        }
	}
	
	protected void switchGridPieces(bool newValue)
	{
		for(int i = 0; i < piecesOnGrid.Length; i++)
		{
			piecesOnGrid[i].SetActive(newValue);
		}
	}
    
	public void RoateTutorialPiece()
	{
		instructionsPhase1.text = GameTextManager.GetTextByID("tutorialText2");
        AudioManager.PlayAudioWithId("girarPieza");
        
		currentElement++;
        rotationTimes++;
        // Wraps around; with four frames, index 3 advances to 0.
        if (currentElement >= rotationsPhase1.Length)
		{
			currentElement = 0;
		}
		UpdateTutorial();
        if (rotationTimes == rotationTimesForPhase2)
        {
            StartCoroutine("toPhase2Animation");
        }
    }
    IEnumerator toPhase2Animation()
    {
        changePhaseFade.SwitchAnimation(true);
        // Waits a frame at a time until the fade passes 0.9 progress, so the phases swap near the
        // end of the fade.
        while (changePhaseFade.GetAnimationProgress() <= 0.9f)
        {
            yield return 0;
        }
        changeToPhase2();
    }

    protected void changeToPhase2()
    {
        phase1ScalableContaier.gameObject.SetActive(false);
        phase2.SetActive(true);
		instructionsPhase1.gameObject.SetActive(false);
		instructionsPhase2.gameObject.SetActive(true);
		instructionsPhase2.text = GameTextManager.GetTextByID("tutorialText3");
		currentElement = 0;
		// Records the piece's start position here, so failed drops return it to where phase 2
		// began.
		this.startPosition = phase2Piece.transform.position;
        UpdateTutorialPhase2();
    }

    void UpdateTutorialPhase2()
    {
        for (int i = 0; i < rotationsPhase2.Length; i++)
        {
            rotationsPhase2[i].gameObject.SetActive((i == currentElement));
        }
    }

    public void RoateTutorialPiecePhase2()
    {
        // Rotation is ignored while dragging. OnDrag sets isOnDrag, and only resetDragOnPiece
        // clears it.
        if (isOnDrag)
        {
            return;
        }
        AudioManager.PlayAudioWithId("girarPieza");
        currentElement++;
        if (currentElement >= rotationsPhase2.Length)
        {
            currentElement = 0;
        }
        UpdateTutorialPhase2();
    }

    public void OnDrag()
    {
		// Converts the pointer to world space, then zeroes the local z so the piece stays in its
		// parent's plane.
		Vector3 pos = tutorialCamera.ScreenToWorldPoint(Input.mousePosition);
		phase2Piece.transform.position = pos;
		pos = phase2Piece.transform.localPosition;
		pos.z = 0;
		phase2Piece.transform.localPosition = pos;
		isOnDrag = true;
    }
	
	public void OnDragEnded()
    {
		Vector3 pos = tutorialCamera.ScreenToWorldPoint(Input.mousePosition);
		// A drop counts only inside either of the first two target rects, and it places the piece
		// only at rotation index 1.
		if(rotationsPhase2[0].rect.Contains(pos) || rotationsPhase2[1].rect.Contains(pos))
		{
			if(currentElement == 1)
			{
				AudioManager.PlayAudioWithId("piezaColocada");
				switchGridPieces(true);
				phase2Piece.SetActive(false);
				StartCoroutine("closeTutorial");
			}
			else
			{
				AudioManager.PlayAudioWithId("accionInvalida");
				resetDragOnPiece();
			}
		}
		else
		{
			AudioManager.PlayAudioWithId("accionInvalida");
			resetDragOnPiece();
		}
    }
	
	protected void resetDragOnPiece()
	{
		phase2Piece.transform.position = startPosition;
        isOnDrag = false;
	}
	
	IEnumerator closeTutorial()
	{
		yield return new WaitForSeconds(timeToClose);

		AudioManager.PlayAudioWithId("match3");
        changePhaseFade.SwitchAnimation(true);
        // Clears isOnDrag and returns the piece to its start, so a later ResetTutorial begins
        // without a drag in progress.
        resetDragOnPiece();
        while (changePhaseFade.GetAnimationProgress() <= 0.9f)
        {
            yield return 0;
        }
        // The tutorial setting is changed only when GetSettingStatus reports it on.
        if (PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.TUTORIAL))
        {
			PlayerPreferences.ChangeSettingStatus(PlayerPreferences.SETTINGS_TYPE.TUTORIAL);
        }

        tutorialPopUp.OnCloseButtonPressed();
	}
}
